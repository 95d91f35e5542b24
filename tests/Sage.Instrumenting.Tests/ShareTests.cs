using System;
using System.Linq;
using System.Management;
using Sage.Instrumenting.Class;
using Xunit;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// J5 shares: created, found, asked for their access mask, named by type and deleted.
    /// </summary>
    public class ShareTests
    {
        public ShareTests()
        {
            WmiHost.Reset();
            ManagementClass share = WmiHost.DefineClass(StandIn.Cimv2, "Win32_Share");
            share.Properties.Add("Name", CimType.String, false);
            share.Properties.Add("Path", CimType.String, false);
            share.Properties.Add("Description", CimType.String, false);
            share.Properties.Add("Type", CimType.UInt32, false);
            share.AddMethod("Create", (instance, parameters) =>
            {
                if (StandIn.Query(StandIn.Cimv2, "SELECT * FROM Win32_Share WHERE Name = '" + parameters["Name"] + "'").Count > 0)
                    return 22;
                ManagementObject created = share.CreateInstance();
                foreach (string name in new[] { "Name", "Path", "Description", "Type" })
                    created[name] = parameters[name];
                created.Put();
                return 0;
            }, new WmiMethodParameter("Path", CimType.String, false), new WmiMethodParameter("Name", CimType.String, false),
               new WmiMethodParameter("Type", CimType.UInt32, false), new WmiMethodParameter("Description", CimType.String, false));
            share.AddMethod("Delete", (instance, parameters) => { instance.Delete(); return 0; });
            share.AddMethod("GetAccessMask", (instance, parameters) => 0x1F01FF);
            share.Put();
            StandIn.Add(share, ("Name", "IPC$"), ("Path", ""), ("Type", 0x80000003u));
        }

        [Fact]
        public void ShareIsCreatedFoundAndDeleted()
        {
            Win32_ShareCollection shares = new Win32_ShareCollection();
            shares.Fetch();
            Assert.Equal("IPC Admin", Assert.Single(shares).GetShareTypeStr());

            Win32_Share docs = shares.CreateShare("Docs", "Documents", @"C:\Docs");
            Assert.Equal(@"C:\Docs", docs.Path);
            Assert.Equal("Documents", docs.Description);
            Assert.Equal("Disk Drive", docs.GetShareTypeStr());
            Assert.False(docs.IsSupported(Win32_Share.ShareAccessMask.WriteDAC));
            Assert.Equal(0x1F01FFu, docs.GetAccessMask());
            Assert.True(docs.IsSupported(Win32_Share.ShareAccessMask.WriteDAC));
            Assert.Contains(docs, shares);
            Assert.Null(shares.CreateShare("Docs", "again", @"C:\Other"));

            Assert.True(shares.DeleteShare(docs));
            Assert.DoesNotContain(docs, shares);
            Assert.Throws<InvalidOperationException>(() => docs.Name);
            Win32_ShareCollection byName = new Win32_ShareCollection("Docs");
            byName.Fetch();
            Assert.Empty(byName);
        }

        [Fact]
        public void ShareTypesHaveTheirResourceNames()
        {
            string[] names = Enum.GetValues(typeof(Win32_Share.ShareType)).Cast<Win32_Share.ShareType>()
                .Select(Win32_Share.GetShareTypeName).ToArray();
            Assert.Equal(new[] { "Disk Drive", "PrintQueue", "Device", "IPC", "Disk Drive Admin", "Print Queue Admin", "Device Admin", "IPC Admin" }, names);
            Assert.Equal("Unknown", Win32_Share.GetShareTypeName((Win32_Share.ShareType)7));
        }
    }
}
