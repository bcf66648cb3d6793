using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Abp.Logging;

namespace Peltafen.Compliance.Errors
{
    /// <summary>
    /// Los errores de una llamada (From) y, estático, los últimos errores informados por la
    /// aplicación (Add); cada uno se escribe también en el log.
    /// </summary>
    public class ErrorCollection
    {
        /// <summary>
        /// Cuántos errores informados se guardan; los más viejos se descartan.
        /// </summary>
        private const int RecordedLimit = 100;

        private static readonly ConcurrentQueue<Error> _recorded = new ConcurrentQueue<Error>();

        private readonly List<Error> _errors = new List<Error>();

        public IReadOnlyList<Error> Errors => _errors;

        public static IReadOnlyList<Error> Recorded => _recorded.ToArray();

        public static ErrorCollection From(Error error)
        {
            var errorCollection = new ErrorCollection();
            errorCollection._errors.Add(error);
            return errorCollection;
        }

        public static void Add(Error error)
        {
            _recorded.Enqueue(error);
            while (_recorded.Count > RecordedLimit)
                _recorded.TryDequeue(out _);

            if (error.Exception == null)
                LogHelper.Logger.Error(error.ToString());
            else
                LogHelper.Logger.Error(error.ToString(), error.Exception);
        }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, _errors);
        }
    }
}
