/*
 * Newtonsoft converter that only writes CheckOne values. CanRead is false, so deserialization
 * never goes through it. WriteJson serializes the object returned by
 * value.BuildAsApiMethodExpandoObject() in place of the CheckOne itself.
 */
using System;
using System.Dynamic;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Peltafen.Compliance.BribelixModule.Entities;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    internal partial class CheckOneJsonConverter : JsonConverter<CheckOne>
    {
        /// <summary>
        /// Read from the configuration key ApiCheckOneDocumentUrl on every access; null when the
        /// key is absent.
        /// </summary>
        public string DocumentUrl { get => Settings.Configurations.GetValue<string>("ApiCheckOneDocumentUrl"); }

        public override bool CanRead => false;

        public override bool CanWrite => true;

        public override CheckOne ReadJson(JsonReader reader, Type objectType, CheckOne existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException($@"{typeof(CheckOneJsonConverter).FullName} does not support deserializing.");
        }

        public override void WriteJson(JsonWriter writer, CheckOne value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value.BuildAsApiMethodExpandoObject());
        }
    }
}
