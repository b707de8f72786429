/*
 * Checks by reflection that all 17 non-public static string properties of Resource load from the
 * embedded resource. It also checks that Serializer leaves null members out of the JSON it writes,
 * and that TryDeserialize gives false and null for invalid JSON.
 */
using System.Linq;
using System.Reflection;
using Xunit;

namespace SystemReports.Tests
{
    public class ResourceAndSerializerTests
    {
        [Fact]
        public void EveryReportStringLoadsFromTheEmbeddedResource()
        {
            var properties = typeof(Resource).GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                    .Where(p => p.PropertyType == typeof(string)).ToArray();

            Assert.Equal(17, properties.Length);
            // Each value must equal its property name, so a missing or misnamed resource entry
            // fails here.
            Assert.All(properties, p => Assert.Equal(p.Name, (string)p.GetValue(null)));
        }

        [Fact]
        public void JsonLeavesNullsOutAndTryDeserializeRejectsBadJson()
        {
            string json = Serializer.Serialize(new MulticastDnsConfiguration { Enabled = true, VmsServerPort = 1 });

            // VmsServerName is null and left out, while the unset integer ports are still written
            // as 0.
            Assert.Equal("{\"Enabled\":true,\"VmsServerPort\":1,\"HttpServerPort\":0,\"RtspServerPort\":0}", json);
            Assert.True(Serializer.TryDeserialize(json, out MulticastDnsConfiguration configuration));
            Assert.Equal(1, configuration.VmsServerPort);
            Assert.False(Serializer.TryDeserialize("{bad", out configuration));
            // A failed parse also sets the out value to null.
            Assert.Null(configuration);
        }
    }
}
