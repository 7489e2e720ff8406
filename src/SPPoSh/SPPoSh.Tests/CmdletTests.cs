/*
 * Runs each SPPoSh cmdlet in a real PowerShell session against the in-memory SharePoint stubs, and
 * checks what it writes to the pipeline and how many errors it leaves in the error stream. Run is
 * how every script executes: it imports the module, invokes the script and returns the unwrapped
 * output together with the error count. Library fills document libraries directly through the stub
 * object model before a script runs. A test that fills or reads state outside its script must use
 * the same host URL as the script, because the stub keys web applications by scheme, host and port
 * in a process-wide dictionary.
 */
namespace SPPoSh.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Management.Automation;
    using System.Text;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using SPPoSh.Cmdlets.Artefacts.Lists;
    using SPPoSh.Cmdlets.CustomObjects;
    using Xunit;

    /// <summary>
    /// Each test imports the built module into its own PowerShell and uses its own host name,
    /// since the SharePoint stand-in keeps its state for the process.
    /// </summary>
    public class CmdletTests
    {
        /// <summary>
        /// The error count is read from the error stream after Invoke returns, so it covers every
        /// statement of the script, including ones that still wrote output.
        /// </summary>
        private static object[] Run(string script, out int errors)
        {
            using (PowerShell shell = PowerShell.Create())
            {
                // The module is loaded from the built assembly that holds GetSPListCmdlet. It is
                // joined to the script with a newline so that both run in one invocation.
                shell.AddScript("Import-Module '" + typeof(GetSPListCmdlet).Assembly.Location + "'\n" + script);
                // Each output item is unwrapped from its PSObject so tests can cast it to SPList
                // and similar types. The null-conditional keeps a null item as null, which the
                // Get-SPView test relies on.
                object[] output = shell.Invoke().Select(o => o?.BaseObject).ToArray();
                errors = shell.Streams.Error.Count;
                return output;
            }
        }

        /// <summary>A document library in the web at the site-relative path, holding one file a name, whose bytes are its name.</summary>
        private static void Library(string url, string web, string title, params string[] files)
        {
            // A null web name opens the root web "/", and a name such as "sub" opens, or first
            // creates, "/sub". The files become items 1, 2 and so on in the order given, and the
            // item tests rely on these IDs.
            SPWeb w = new SPSite(url).OpenWeb(web);
            w.Lists.Add(title, "Documents", SPListTemplateType.DocumentLibrary);
            foreach (string name in files)
                w.Lists[title].RootFolder.Files.Add(name, new MemoryStream(Encoding.UTF8.GetBytes(name)));
        }

        [Fact]
        public void ImportModuleExportsTheElevenCmdlets()
        {
            // Get-Command -Module gives one entry per exported command, so the count must match
            // the number of cmdlets the module exports.
            Assert.Equal(11, Run("(Get-Command -Module SPPoSh).Count", out _).Single());
        }

        [Fact]
        public void NewSPListMakesTheListAndRefusesOneWithoutType()
        {
            // Only the first New-SPList writes a list. The call without a type and the Get-SPList
            // for the list it never made each add one error, so there are two in all.
            object[] output = Run("New-SPList http://newsplist/ Tasks GenericList 'To do'\nNew-SPList http://newsplist/ Untyped\nGet-SPList http://newsplist/ Untyped", out int errors);
            SPList list = (SPList)Assert.Single(output);
            Assert.Equal("Tasks", list.Title);
            Assert.Equal("To do", list.Description);
            Assert.Equal(2, errors);
        }

        [Fact]
        public void GetSPListFindsTheListByTitle()
        {
            // The Get for Missing adds the only error. The first two outputs sharing an ID shows
            // that New-SPList writes the list it made.
            object[] output = Run("New-SPList http://getsplist/ Tasks GenericList\nGet-SPList http://getsplist/ Tasks\nGet-SPList http://getsplist/ Missing", out int errors);
            Assert.Equal(2, output.Length);
            Assert.Equal(((SPList)output[0]).ID, ((SPList)output[1]).ID);
            Assert.Equal(1, errors);
        }

        [Fact]
        public void SetSPListRenamesAndKeepsTheTitleWithoutNewTitle()
        {
            // "$null =" drops New-SPList's output, so only three titles remain. Get-SPList finding
            // "Done" shows the rename was saved, because the stub's title indexer matches the
            // saved title and Update is what changes it. The last Set-SPList has no new title and
            // must leave "Done" as it is.
            object[] output = Run("$null = New-SPList http://setsplist/ Tasks GenericList\n(Set-SPList http://setsplist/ Tasks Done).Title\n(Get-SPList http://setsplist/ Done).Title\n(Set-SPList http://setsplist/ Done).Title", out int errors);
            Assert.Equal(new[] { "Done", "Done", "Done" }, output);
            Assert.Equal(0, errors);
        }

        [Fact]
        public void RemoveSPListDeletesTheList()
        {
            // Remove-SPList writes nothing, and the Get that follows adds the single error.
            object[] output = Run("$null = New-SPList http://removesplist/ Tasks GenericList\nRemove-SPList http://removesplist/ Tasks\nGet-SPList http://removesplist/ Tasks", out int errors);
            Assert.Empty(output);
            Assert.Equal(1, errors);
        }

        [Fact]
        public void MoveSPListMovesTheLibraryWithItsFilesIntoTheSubSiteInBothVersions()
        {
            Library("http://movesplist/", null, "Docs", "a.txt", "b.txt");
            // Opening "sub" here creates the target web before the script runs, since the stub
            // makes a web the first time it is opened.
            new SPSite("http://movesplist/").OpenWeb("sub");
            // Outputs and errors, traced: [0] is the list found in sub as Moved; the Get of root
            // Docs gives error 1; moving Moved back to "/" with no new title writes "Moved". The
            // second Import-Module loads the assembly that holds MoveSPList, so the next
            // Move-SPList, from root into sub as Docs, is the one that assembly exports and writes
            // "Docs". The Get of root Moved then gives error 2.
            object[] output = Run("$null = Move-SPList http://movesplist/ Docs sub Moved\nGet-SPList http://movesplist/sub Moved\nGet-SPList http://movesplist/ Docs\n(Move-SPList http://movesplist/sub Moved /).Title\n"
                + "Import-Module '" + typeof(MoveSPList).Assembly.Location + "'\n(Move-SPList http://movesplist/ Moved sub Docs).Title\nGet-SPList http://movesplist/ Moved", out int errors);
            Assert.Equal(2, errors);
            SPList moved = (SPList)output[0];
            // The list found after the first move must hold both files as items 1 and 2, in the
            // order Library added them.
            Assert.Equal(new[] { "a.txt", "b.txt" }, new[] { 1, 2 }.Select(id => moved.GetItemById(id).Name));
            Assert.Equal(new[] { "Moved", "Docs" }, output.Skip(1));
        }

        [Fact]
        public void GetSPListItemFindsTheItemById()
        {
            Library("http://getsplistitem/", null, "Docs", "a.txt", "b.txt");
            // Only items 1 and 2 exist, so ID 3 gives the one error and no output.
            object[] output = Run("Get-SPListItem http://getsplistitem/ Docs 2\nGet-SPListItem http://getsplistitem/ Docs 3", out int errors);
            Assert.Equal("b.txt", ((SPListItem)Assert.Single(output)).Name);
            Assert.Equal(1, errors);
        }

        [Fact]
        public void RemoveSPListItemDeletesOnlyThatItem()
        {
            Library("http://removesplistitem/", null, "Docs", "a.txt", "b.txt");
            // Only the Name of item 2 is written. The Get of deleted item 1 gives the error, and
            // item 2 still answering to ID 2 shows that IDs are not renumbered after a delete.
            object[] output = Run("Remove-SPListItem http://removesplistitem/ Docs 1\nGet-SPListItem http://removesplistitem/ Docs 1\n(Get-SPListItem http://removesplistitem/ Docs 2).Name", out int errors);
            Assert.Equal("b.txt", Assert.Single(output));
            Assert.Equal(1, errors);
        }

        [Fact]
        public void CopySPFileCopiesTheBytesIntoARenamedLibraryOfAnotherWeb()
        {
            Library("http://copyspfile/", null, "Docs", "a.txt");
            Library("http://copyspfile/", "sub", "Target");
            // The destination uses the list's URL segment "Target", not its new title "Renamed":
            // the stub fixes a list's URL from its title at creation, so the copy must find the
            // library by URL. The new file's name is the last segment, which is also "Target".
            Run("$null = Set-SPList http://copyspfile/sub Target Renamed\nCopy-SPFile http://copyspfile/Docs/a.txt http://copyspfile/sub/Target/Target", out int errors);
            Assert.Equal(0, errors);
            // OpenWeb with no argument takes the deepest existing web on the URL's path, here
            // /sub. GetFile then splits "/sub/Target/Target" into the list at /sub/Target and the
            // file named Target, whose bytes must be those of a.txt, the text "a.txt".
            Stream copy = new SPSite("http://copyspfile/sub").OpenWeb().GetFile("/sub/Target/Target").OpenBinaryStream();
            Assert.Equal("a.txt", new StreamReader(copy).ReadToEnd());
        }

        [Fact]
        public void GetSPViewFindsTheViewAndWritesNullForAMissingOne()
        {
            // $list holds the list that New-SPList wrote and is passed to both calls. A view that
            // does not exist must come out as a null object, not as an error.
            object[] output = Run("$list = New-SPList http://getspview/ Tasks GenericList\nGet-SPView 'All Items' $list\nGet-SPView Missing $list", out int errors);
            Assert.Equal(2, output.Length);
            Assert.Equal("All Items", ((SPView)output[0]).Title);
            Assert.Null(output[1]);
            Assert.Equal(0, errors);
        }

        [Fact]
        public void ClearPublishingCacheFlushesTheBlobCache()
        {
            // Lookup creates the web application the first time it is asked, so "before" is read
            // from the same instance that the cmdlet flushes. Comparing against before + 1 keeps
            // the test independent of any earlier flushes in the process.
            SPWebApplication webApplication = SPWebApplication.Lookup(new Uri("http://clearpublishingcache/"));
            int before = webApplication.BlobCacheFlushCount;
            Run("Clear-PublishingCache http://clearpublishingcache/", out int errors);
            Assert.Equal(before + 1, webApplication.BlobCacheFlushCount);
            Assert.Equal(0, errors);
        }

        [Fact]
        public void GetSPVersionShowsTheFarmAndComponentVersions()
        {
            // The stub reports its own assembly version as both the farm build version and the
            // patchable unit's base version, so both fields must equal it.
            string version = typeof(SPFarm).Assembly.GetName().Version.ToString();
            SPPoShVersionInfo info = (SPPoShVersionInfo)Run("Get-SPVersion", out _).Single();
            Assert.Equal(version, info.FarmVersion);
            Assert.Equal(version, info.ComponentVersion);
        }
    }
}
