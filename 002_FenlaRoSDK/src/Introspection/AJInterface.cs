using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FenlaRo.Introspection
{
    public enum AJPropertyAccessType
    {
        Readonly,
        ReadWrite,
        Writeonly
    }

    /// <summary>
    /// One interface of a device's introspect:
    /// {"name":..,"secure":false,"properties":[{"name":..,"access":"read|readwrite|write","type":"d"}],"methods":[{"name":..}]}.
    /// The type is the AllJoyn signature of the property's value.
    /// </summary>
    public class AJInterface
    {
        public AJInterface(string json)
        {
            var obj = JObject.Parse(json);
            Name = (string)obj["name"];
            IsSecure = (bool?)obj["secure"] ?? false;
            Properties = (obj["properties"] as JArray ?? new JArray())
                .Select(p => new AJProperty((string)p["name"], ParseAccess((string)p["access"]), new AJDataType((string)p["type"])))
                .ToList();
            Methods = (obj["methods"] as JArray ?? new JArray())
                .Select(m => new AJMethod((string)m["name"]))
                .ToList();
        }

        public string Name { get; }
        public bool IsSecure { get; }
        public IList<AJProperty> Properties { get; }
        public IList<AJMethod> Methods { get; }

        private static AJPropertyAccessType ParseAccess(string access)
        {
            switch (access)
            {
                case "read": return AJPropertyAccessType.Readonly;
                case "readwrite": return AJPropertyAccessType.ReadWrite;
                case "write": return AJPropertyAccessType.Writeonly;
                default: throw new FormatException("Unknown property access: " + access);
            }
        }
    }

    public class AJProperty
    {
        public AJProperty(string name, AJPropertyAccessType access, AJDataType dataType)
        {
            Name = name;
            Access = access;
            DataType = dataType;
        }

        public string Name { get; }
        public AJPropertyAccessType Access { get; }
        public AJDataType DataType { get; }
    }

    public class AJMethod
    {
        public AJMethod(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// An AllJoyn type signature and the TypeCode of the value it carries.
    /// </summary>
    public class AJDataType
    {
        public AJDataType(string signature)
        {
            Signature = signature;
            TypeCode = ToTypeCode(signature);
        }

        public string Signature { get; }
        public TypeCode TypeCode { get; }

        private static TypeCode ToTypeCode(string signature)
        {
            switch (signature)
            {
                case "b": return TypeCode.Boolean;
                case "y": return TypeCode.Byte;
                case "n": return TypeCode.Int16;
                case "q": return TypeCode.UInt16;
                case "i": return TypeCode.Int32;
                case "u": return TypeCode.UInt32;
                case "x": return TypeCode.Int64;
                case "t": return TypeCode.UInt64;
                case "d": return TypeCode.Double;
                case "s": return TypeCode.String;
                default: return TypeCode.Object;
            }
        }
    }
}
