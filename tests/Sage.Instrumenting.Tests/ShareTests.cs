/*
 * Checks Win32_ShareCollection and Win32_Share against a Win32_Share class stored twice, locally
 * and under the \\OTHER machine, so creation on a remote collection can be told apart from local
 * creation. The Create delegate refuses a duplicate name with code 22 and otherwise stores a new
 * share from its parameters. Delete removes the instance, and GetAccessMask returns a fixed mask.
 */
using System;
using System.Linq;
using System.Management;
using Sage.Instrumenting.Class;
using Xunit;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// Shares: created on the collection's machine, found, asked for their access mask, named by
    /// type and deleted.
    /// </summary>
    public class ShareTests
    {
        private const string Other = @"\\OTHER\root\CIMV2";

        public ShareTests()
        {
            WmiHost.Reset();
            foreach (string scopePath in new[] { StandIn.Cimv2, Other })
            {
                ManagementClass share = WmiHost.DefineClass(scopePath, "Win32_Share");
                share.Properties.Add("Name", CimType.String, false);
                share.Properties.Add("Path", CimType.String, false);
                share.Properties.Add("Description", CimType.String, false);
                share.Properties.Add("Type", CimType.UInt32, false);
                share.AddMethod("Create", (instance, parameters) =>
                {
                    // The duplicate check queries only this scope's instances, so the same name
                    // may exist on both machines.
                    if (StandIn.Query(scopePath, "SELECT * FROM Win32_Share WHERE Name = \"" + parameters["Name"] + "\"").Count > 0)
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
                if (scopePath == StandIn.Cimv2)
                {
                    // These two local shares read back as IPC Admin and Print Queue, and the
                    // remote scope starts empty.
                    StandIn.Add(share, ("Name", "IPC$"), ("Path", ""), ("Type", 0x80000003u));
                    StandIn.Add(share, ("Name", "Laser"), ("Path", "LPT1:"), ("Type", 1u));
                }
            }
        }

        [Fact]
        public void ShareIsCreatedFoundAndDeleted()
        {
            Win32_ShareCollection shares = new Win32_ShareCollection();
            shares.Fetch();
            Assert.Equal(new[] { "IPC Admin", "Print Queue" }, shares.Select(s => s.GetShareTypeStr()));

            // CreateShare both calls Create and adds the new share to the collection, and a share
            // created this way reads as a disk drive.
            Win32_Share docs = shares.CreateShare("Bob's Files", "Documents", @"C:\Docs");
            Assert.Equal(@"C:\Docs", docs.Path);
            Assert.Equal("Documents", docs.Description);
            Assert.Equal("Disk Drive", docs.GetShareTypeStr());
            Assert.True(docs.IsSupported(Win32_Share.ShareAccessMask.WriteDAC));
            Assert.Contains(docs, shares);
            // A second create with the same name hits code 22, which CreateShare turns into null.
            Assert.Null(shares.CreateShare("Bob's Files", "again", @"C:\Other"));

            Win32_ShareCollection remote = new Win32_ShareCollection();
            remote.MachineName = "OTHER";
            // The share goes to the collection's MachineName, so the remote scope gains one share
            // while the local one keeps three.
            Assert.Equal("OTHER", remote.CreateShare("Docs", "Remote", @"D:\Docs").MachineName);
            Assert.Equal(1, StandIn.Query(Other, "SELECT * FROM Win32_Share").Count);
            Assert.Equal(3, StandIn.Query(StandIn.Cimv2, "SELECT * FROM Win32_Share").Count);

            Assert.True(shares.DeleteShare(docs));
            Assert.DoesNotContain(docs, shares);
            // Reading a deleted share's Name throws InvalidOperationException, and a fresh fetch
            // by that name finds nothing.
            Assert.Throws<InvalidOperationException>(() => docs.Name);
            Win32_ShareCollection byName = new Win32_ShareCollection("Bob's Files");
            byName.Fetch();
            Assert.Empty(byName);
        }
    }
}
