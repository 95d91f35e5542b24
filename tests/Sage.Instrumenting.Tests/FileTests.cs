/*
 * Tests that a collection for the Internet Explorer summary reads from its own
 * root\CIMV2\Applications\MicrosoftIE namespace. It also tests that file and folder collections,
 * built from a full path, return only the instance with exactly that path.
 */
using System.Management;
using Sage.Instrumenting.Class;
using Xunit;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// The Internet Explorer summary from its own namespace; a file or folder found by its path.
    /// </summary>
    public class FileTests
    {
        public FileTests()
        {
            // Each test defines its own classes after this reset.
            WmiHost.Reset();
        }

        [Fact]
        public void InternetExplorerSummaryFieldsAreFilled()
        {
            // The namespace has no machine prefix, and the collection finds the class here without
            // being told the namespace.
            ManagementClass summary = StandIn.Define(@"root\CIMV2\Applications\MicrosoftIE", "MicrosoftIE_Summary",
                ("Name", CimType.String), ("Version", CimType.String), ("CipherStrength", CimType.UInt32));
            StandIn.Add(summary, ("Name", "Microsoft Internet Explorer"), ("Version", "11.0.19041.1"), ("CipherStrength", 256));

            MicrosoftIE_SummaryCollection summaries = new MicrosoftIE_SummaryCollection();
            summaries.Fetch();

            MicrosoftIE_Summary ie = Assert.Single(summaries);
            Assert.Equal("Microsoft Internet Explorer", ie.Name);
            Assert.Equal("11.0.19041.1", ie.Version);
            Assert.Equal(256u, ie.CipherStrength);
        }

        [Fact]
        public void FileAndFolderAreFoundByTheirFullPath()
        {
            ManagementClass file = StandIn.Define(StandIn.Cimv2, "CIM_DataFile", ("Name", CimType.String), ("FileSize", CimType.UInt64));
            // The apostrophe and backslashes are characters a WQL string literal needs escaped, so
            // these paths test how the path filter is built.
            StandIn.Add(file, ("Name", @"C:\Users\O'Brien\report.txt"), ("FileSize", 2048));
            // A sibling file in the same folder, so Single shows the filter matches the whole path
            // and not just the folder.
            StandIn.Add(file, ("Name", @"C:\Users\O'Brien\notes.txt"), ("FileSize", 10));
            ManagementClass folder = StandIn.Define(StandIn.Cimv2, "Win32_Directory", ("Name", CimType.String), ("FileType", CimType.String),
                ("AccessMask", CimType.UInt32));
            // List and add-file rights, as WMI gives them: 0x1 and 0x2.
            StandIn.Add(folder, ("Name", @"C:\Users\O'Brien"), ("FileType", "File Folder"), ("AccessMask", 0x3));
            // No AccessMask is set here. The trailing backslash of a root folder is part of its
            // Name.
            StandIn.Add(folder, ("Name", @"C:\"), ("FileType", "Local Disk"));

            CIM_DataFileCollection files = new CIM_DataFileCollection(@"C:\Users\O'Brien\report.txt");
            files.Fetch();
            Assert.Equal(2048UL, Assert.Single(files).FileSize);
            Win32_DirectoryCollection folders = new Win32_DirectoryCollection(@"C:\Users\O'Brien");
            folders.Fetch();
            Assert.Equal("File Folder", Assert.Single(folders).FileType);
            // 0x3 holds the list and add-file bits but not the add-subdirectory bit, as the three
            // checks show.
            Win32_Directory.AccessRightsMask mask = folders[0].AccessMask;
            Assert.NotEqual(0u, (uint)(mask & Win32_Directory.AccessRightsMask.FileListDirectory));
            Assert.NotEqual(0u, (uint)(mask & Win32_Directory.AccessRightsMask.FileAddFile));
            Assert.Equal(0u, (uint)(mask & Win32_Directory.AccessRightsMask.FileAddSubDirectory));

            CIM_DataFileCollection missing = new CIM_DataFileCollection(@"C:\Users\O'Brien\missing.txt");
            // A path with no matching instance gives an empty collection, not an exception.
            missing.Fetch();
            Assert.Empty(missing);
            Win32_DirectoryCollection root = new Win32_DirectoryCollection(@"C:\");
            root.Fetch();
            Assert.Equal("Local Disk", Assert.Single(root).FileType);
        }
    }
}
