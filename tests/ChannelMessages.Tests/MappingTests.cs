using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Xunit;

namespace ChannelMessages.Tests
{
    public class MappingTests
    {
        /// <summary>
        /// Every message class of the channel namespaces must map to a valid XmlSerializer (duplicate
        /// element names, bad choices or text/element mixes fail here, not at the channel's first reply).
        /// </summary>
        [Fact]
        public void EveryMessageClassBuildsASerializer()
        {
            Assembly asm = typeof(GenericOTAMessages.OTA_HotelResNotifRQ).Assembly;
            var roots = asm.GetTypes().Where(t => t.IsPublic && t.IsClass && !t.IsAbstract && t.Namespace != null
                                                  && t.Namespace.Split('.')[0].EndsWith("Messages")
                                                  && t.GetConstructor(Type.EmptyTypes) != null
                                                  && !typeof(System.Web.Services.Protocols.SoapHttpClientProtocol).IsAssignableFrom(t)).ToList();
            Assert.True(roots.Count > 1000);
            var failures = roots.Select(t => { try { new XmlSerializer(t); return null; } catch (Exception e) { return t.FullName + ": " + (e.InnerException ?? e).Message; } })
                                .Where(x => x != null).ToList();
            Assert.Empty(failures);
        }
    }
}
