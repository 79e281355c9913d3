/*
 * Tests the ApplicationData file helpers inside a temporary configuration folder supplied by
 * TempAppData. File names resolve below config/QuadaVan and a product folder that depends on
 * ConfigAppDomain keys. The tests cover indexing or deleting existing files, subfolders, XML round
 * trips, renaming, copying, deleting, write-permission checks and the rewriting of Revit library
 * paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using QuadaVan.Utilities.AppDomainUtils;
using Xunit;
using FileExistsAction = QuadaVan.Utilities.AppDomainUtils.ApplicationData.FileExistsAction;

namespace QuadaVan.Tests.Utilities
{
    [Collection("Utilities")]
    public class ApplicationDataTests
    {
        private readonly string config;

        public ApplicationDataTests(TempAppData temp)
        {
            config = temp.Config;
            // xUnit creates a new instance for each test, so the three keys are reset to null
            // before every test. A key left set by one test would move the folders of the next.
            foreach (string key in new[] { "ApplicationData_ProductA60", "ApplicationData_SubProductA60", "ApplicationData_SubProductA60_HACK" })
            {
                ConfigAppDomain.SetValue(key, null);
            }
        }

        public class Settings
        {
            public string Name;
            public int Count;
        }

        private static string Existing(string fileName)
        {
            string path = ApplicationData.GetFileName(fileName, false);
            File.WriteAllText(path, "content");
            return path;
        }

        [Fact]
        public void FileNameLiesInTheProductFolderOfTheUsersApplicationData()
        {
            // With no keys set, the product folder is "Tools for Revit". Setting the SubProduct
            // key to Sub moves files to QuadaVan/Sub, and a file can then be written there.
            Assert.Equal(Path.Combine(config, "QuadaVan", "Tools for Revit", "a.xml"), ApplicationData.GetFileName("a.xml", false));
            ConfigAppDomain.SetValue("ApplicationData_SubProductA60", "Sub");
            string notes = ApplicationData.GetFileName("notes.txt", false);
            Assert.Equal(Path.Combine(config, "QuadaVan", "Sub", "notes.txt"), notes);
            File.WriteAllText(notes, "notes");
            Assert.Equal("notes", File.ReadAllText(notes));
            Assert.True(Directory.Exists(ApplicationData.GetFolderNameInFolder(Path.Combine("a", "b"), config, FileExistsAction.None)));
            Assert.True(Directory.Exists(Path.GetDirectoryName(ApplicationData.GetFileNameInUserLocal(Path.Combine("QuadaVan", "Local"), "x.txt", FileExistsAction.None))));
            // The _HACK key sets the tool folder to QuadaVan/Hack, even though the sub product is
            // still set to Sub.
            ConfigAppDomain.SetValue("ApplicationData_SubProductA60_HACK", "Hack");
            Assert.Equal(Path.Combine(config, "QuadaVan", "Hack"), ApplicationData.GetApplicationDataAndToolFolder());
            Assert.True(Directory.Exists(ApplicationData.GetFolderInApplicationDataAndToolFolder("Data")));
        }

        [Fact]
        public void AnExistingFileIsKeptIndexedOrDeleted()
        {
            string path = Existing("f.txt");
            // None returns the existing path unchanged. AddIndex gives f1.txt and keeps the
            // original file. DeleteOrAddIndex deletes the existing file and returns its path, and
            // the form with true deletes it as well.
            Assert.Equal(path, ApplicationData.GetFileName("f.txt", FileExistsAction.None));
            Assert.Equal("f1.txt", Path.GetFileName(ApplicationData.GetFileName("f.txt", FileExistsAction.AddIndex)));
            Assert.True(File.Exists(path));
            Assert.Equal(path, ApplicationData.GetFileName("f.txt", FileExistsAction.DeleteOrAddIndex));
            Assert.False(File.Exists(path));
            Existing("f.txt");
            ApplicationData.GetFileName("f.txt", true);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void AFileInASubfolderOfAnExistingFolderGetsItsSubfolderAndIsIndexedThere()
        {
            // The subfolder in the name is kept below the given folder. Once g.txt exists,
            // AddIndex gives g1.txt in the same subfolder.
            string path = ApplicationData.GetFileNameInFolder(Path.Combine("sub", "g.txt"), config, FileExistsAction.None);
            Assert.Equal(Path.Combine(config, "sub", "g.txt"), path);
            File.WriteAllText(path, "content");
            Assert.Equal(Path.Combine(config, "sub", "g1.txt"), ApplicationData.GetFileNameInFolder(Path.Combine("sub", "g.txt"), config, FileExistsAction.AddIndex));
        }

        [Fact]
        public void SettingsAreSavedAndLoadedAsXml()
        {
            // A round trip through the product folder restores both fields; a missing file gives
            // null.
            ApplicationData.SerializeXml(new Settings { Name = "x", Count = 3 }, "settings.xml");
            var loaded = (Settings)ApplicationData.DeserializeXml(typeof(Settings), "settings.xml");
            Assert.Equal("x", loaded.Name);
            Assert.Equal(3, loaded.Count);
            Assert.Null(ApplicationData.DeserializeXml(typeof(Settings), "missing.xml"));
        }

        [Fact]
        public void XmlOfAnotherTypeOrBrokenXmlGivesNull()
        {
            string path = ApplicationData.GetFileName("other.xml", true);
            ApplicationData.SerializeXmlWithPath(new List<int> { 1 }, path);
            // A List<int> file read as Settings gives null when the third argument is true. Broken
            // XML also gives null with true, and throws when the flag is left out.
            Assert.Null(ApplicationData.DeserializeXmlFromPath(typeof(Settings), path, true));
            File.WriteAllText(path, "<broken");
            Assert.Null(ApplicationData.DeserializeXml(typeof(Settings), "other.xml", true));
            Assert.ThrowsAny<Exception>(() => ApplicationData.DeserializeXml(typeof(Settings), "other.xml"));
        }

        [Fact]
        public void FilesAreRenamedCopiedAndDeleted()
        {
            string old = Existing("old.txt");
            ApplicationData.RenameFile("old.txt", "new.txt");
            Assert.False(File.Exists(old));
            Assert.Equal("content", File.ReadAllText(ApplicationData.GetFilePath("new.txt")));
            // The copy returns its new path, or an empty string when the source file does not
            // exist.
            string copy = ApplicationData.CopyFile2IsolatedStorage(ApplicationData.GetFilePath("new.txt"), "copy.txt");
            Assert.Equal("content", File.ReadAllText(copy));
            ApplicationData.DeleteFile("copy.txt");
            Assert.False(File.Exists(copy));
            Assert.Equal("", ApplicationData.CopyFile2IsolatedStorage(Path.Combine(config, "none.txt"), "copy.txt"));
        }

        [Fact]
        public void WritePermissionIsAnsweredInTheProductFolderAndFailsWhenTheTestFileCannotBeWritten()
        {
            ApplicationData.GetFileName("u4.txt", false);
            Assert.True(ApplicationData.CheckWritePermissionsInApplicationDataFolder());
            // A directory named like the test file keeps it from being written. The check then
            // fails both for the default folder and when that folder is passed in, and the
            // directory is removed afterwards.
            string blocked = Path.Combine(ApplicationData.GetApplicationDataAndToolFolder(), "test_Permissions.txt");
            Directory.CreateDirectory(blocked);
            Assert.False(ApplicationData.CheckWritePermissionsInApplicationDataFolder());
            Assert.False(ApplicationData.CheckWritePermissionsInApplicationDataFolder(Path.GetDirectoryName(blocked)));
            Directory.Delete(blocked);
        }

        [Fact]
        public void LibraryPathIsRegisteredOnceUnderT4B()
        {
            var application = new UIControlledApplication();
            application.ControlledApplication.SetLibraryPaths(new Dictionary<string, string> { { "Lib", "old" }, { "T4R Lib", "old" }, { "Other", "o" } });
            // The keys Lib and T4R Lib are replaced by one key, T4B Lib, which holds the last path
            // given, /lib2; Other is kept. Removing Lib then drops T4B Lib.
            ApplicationData.SetLibraryPaths(application, "Lib", "/lib");
            ApplicationData.SetLibraryPaths(application, "Lib", "/lib2");
            var paths = application.ControlledApplication.GetLibraryPaths();
            Assert.Equal("Other=o;T4B Lib=/lib2", string.Join(";", paths.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value)));
            ApplicationData.RemoveFromLibraryPath(application, "Lib");
            Assert.Equal(new[] { "Other" }, application.ControlledApplication.GetLibraryPaths().Keys);
        }
    }
}
