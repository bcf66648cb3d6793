using System;
using System.Net;
using Newtonsoft.Json;

namespace Peltafen.Compliance.Errors
{
    /// <summary>
    /// Un error de una llamada a un servicio externo o de la aplicación. ToString da el texto que
    /// viaja en las excepciones de los clientes, que nunca es JSON.
    /// </summary>
    public class Error
    {
        public ErrorService ServiceName { get; set; }
        public string ContentKey { get; set; }
        public HttpStatusCode? StatusCode { get; set; }
        public string ReasonPhrase { get; set; }
        public string MethodName { get; set; }
        public ErrorType ErrorType { get; set; }
        public ErrorLevel ErrorLevel { get; set; }
        public string Title { get; set; }
        public Exception Exception { get; set; }
        public string Reference { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Datos de la llamada (endpoint, valor, código de respuesta), escritos como JSON en el texto.
        /// </summary>
        public object Properties { get; set; }

        public static Error Internal(string methodName)
        {
            return new Error
            {
                MethodName = methodName,
                ErrorType = ErrorType.Application,
                ErrorLevel = ErrorLevel.Error,
                Title = ApplicationErrors.Internal,
            };
        }

        public Error WithProperties(object properties)
        {
            Properties = properties;
            return this;
        }

        public override string ToString()
        {
            var text = $"{Title} en {MethodName}";
            if (StatusCode != null)
                text += $" ({(int)StatusCode.Value} {ReasonPhrase})";
            if (Properties != null)
                text += " " + JsonConvert.SerializeObject(Properties);
            if (!string.IsNullOrEmpty(Message))
                text += ": " + Message;
            return text;
        }
    }
}
