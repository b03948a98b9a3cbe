using System.IO;
using Xunit;

namespace NortaZo.TC.WebPortal.Tests
{
    public class AuditLogTests
    {
        [Fact]
        public void Scratch()
        {
            Portal.Sql("INSERT INTO audit_log (log_time, module, user_name, message) VALUES ('2024-01-01 10:00', 1, 'admin', 'first')");
            PortalResponse page = Portal.Host.Get("AuditLogViewer.aspx", session: Portal.AdminSession());
            File.WriteAllText("/tmp/audit1.html", page.Status + "\n" + page.Body);
        }
    }
}
