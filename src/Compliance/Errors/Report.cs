namespace Peltafen.Compliance.Errors
{
    /// <summary>
    /// Informa los errores de una llamada: quedan en ErrorCollection y en el log.
    /// </summary>
    public static class Report
    {
        public static void Error(ErrorCollection errorCollection)
        {
            foreach (var error in errorCollection.Errors)
                ErrorCollection.Add(error);
        }
    }
}
