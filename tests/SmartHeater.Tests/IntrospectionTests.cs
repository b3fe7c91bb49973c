/*
 * Checks that introspection JSON parses into interface descriptions and that property and method
 * data parse into objects that can be written back to JSON. The first test builds an AJInterface
 * from text and checks its name, its secure flag, each property's access and data type, and its
 * methods, along with the default and rejected cases. The second test reads an AJData, parses its
 * own AsJson output again, and round-trips method arguments.
 */
using System;
using System.Linq;
using FenlaRo.Introspection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SmartHeater.Tests
{
    public class IntrospectionTests
    {
        [Fact]
        public void Interface_IsParsedWithAccessTypeAndMethods()
        {
            var ajInterface = new AJInterface(@"{""name"":""com.example.Heater"",""secure"":true,
                ""properties"":[{""name"":""Target"",""access"":""readwrite"",""type"":""d""},
                                {""name"":""Current"",""access"":""read"",""type"":""d""},
                                {""name"":""Mode"",""access"":""write"",""type"":""s""}],
                ""methods"":[{""name"":""Reset""}]}");

            Assert.Equal("com.example.Heater", ajInterface.Name);
            Assert.True(ajInterface.IsSecure);
            // The access strings map in array order: readwrite to ReadWrite, read to Readonly,
            // write to Writeonly.
            Assert.Equal(new[] { AJPropertyAccessType.ReadWrite, AJPropertyAccessType.Readonly, AJPropertyAccessType.Writeonly },
                ajInterface.Properties.Select(p => p.Access));
            // The type signature "d" gives a Double type code and "s" gives a String one.
            Assert.Equal(TypeCode.Double, ajInterface.Properties[0].DataType.TypeCode);
            Assert.Equal(TypeCode.String, ajInterface.Properties[2].DataType.TypeCode);
            Assert.Equal("Reset", ajInterface.Methods.Single().Name);

            // An interface with no secure key reads as not secure.
            Assert.False(new AJInterface(@"{""name"":""x""}").IsSecure);
            // An access value outside the accepted words, here "rw", must throw FormatException
            // rather than fall back to a default.
            Assert.Throws<FormatException>(() => new AJInterface(@"{""name"":""x"",""properties"":[{""name"":""p"",""access"":""rw""}]}"));
        }

        [Fact]
        public void Data_RoundTripsAndReadsValuesAsText()
        {
            var data = new AJData(@"{""interfaces"":[{""name"":""com.example.Heater"",
                ""properties"":[{""name"":""Target"",""value"":21.5},{""name"":""Mode"",""value"":""Comfort""}]}]}");

            var properties = data.Interfaces.Single().Properties;
            // The number 21.5 comes back as the text "21.5", so values are read as strings
            // whatever their JSON type.
            Assert.Equal("21.5", properties[0].Value);
            Assert.Equal("Comfort", properties[1].Value);

            // Parsing the object's own AsJson output must give the same interface name and values,
            // so the data survives a round trip.
            var again = new AJData(data.AsJson());
            Assert.Equal("com.example.Heater", again.Interfaces.Single().InterfaceName);
            Assert.Equal(new[] { "21.5", "Comfort" }, again.Interfaces.Single().Properties.Select(p => p.Value));

            var call = new AJData
            {
                Interfaces = new[] { new AJInterfaceData { InterfaceName = "i", Methods = new[] { new AJMethodData { Name = "Set", Arguments = JArray.FromObject(new object[] { 1, "a" }) } } } }
            };
            var method = new AJData(call.AsJson()).Interfaces.Single().Methods.Single();
            Assert.Equal("Set", method.Name);
            // Arguments stay a JSON array, and the array of 1 and "a" is compared in compact form
            // after the round trip.
            Assert.Equal("[1,\"a\"]", method.Arguments.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
