/*
 * Checks that Utils.JsonToObject maps the server's camelCase keys onto JSData_Respond_NewApp, with
 * FileSize kept as the string "215.5", which CheckFlow later parses into megabytes.
 */
using Installer.Core;
using Installer.Model;
using Xunit;

namespace Installer.Tests
{
    public class NewAppReplyTests
    {
        [Fact]
        public void ReplyGivesPackagePathSizeAndVersion()
        {
            var reply = Utils.JsonToObject<JSData_Respond_NewApp>(
                "{\"statusCode\":200,\"content\":{\"path\":\"https://example.test/app.zip\",\"fileSize\":\"215.5\",\"version\":\"1.0.3.201\"}}");

            Assert.Equal(200, reply.StatusCode);
            Assert.Equal("https://example.test/app.zip", reply.Content.Path);
            Assert.Equal("215.5", reply.Content.FileSize);
            Assert.Equal("1.0.3.201", reply.Content.Version);
        }
    }
}
