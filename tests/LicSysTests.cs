/*
 * Tests cover LicXmlFile's path-addressed reading and writing of an XML document and
 * frmProjectNotify's check of a request marker file. The XML tests cover opening or creating
 * files, default values, case-insensitive child listing, removing children or whole elements, and
 * renaming the root. The notify test writes into the machine's common application data folder and
 * removes only what it added.
 */
using System;
using System.IO;
using System.Reflection;
using LANNOLOR.LicSys;
using Xunit;

public class LicSysTests
{
    [Fact]
    public void RequestMarkerShowsTheSelectedProjectOnlyWhileFresh()
    {
        // The folder that frmProjectNotify watches, as it names it.
        string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LANNOLOR", "LicSys");
        string marker = Path.Combine(dir, "requestTime"), xml = Path.Combine(dir, "LicSvcLoc.xml");
        // Remembers whether the test created the folder, so the cleanup deletes only a folder it
        // made.
        bool madeDir = !Directory.Exists(dir);
        Directory.CreateDirectory(dir);
        try
        {
            using (var form = new frmProjectNotify())
            {
                var check = typeof(frmProjectNotify).GetMethod("checkfileDate", BindingFlags.NonPublic | BindingFlags.Instance);
                // The project name is read from SelectedProject under the root. Writing the marker
                // right after makes it fresh for the check that follows.
                File.WriteAllText(xml, "<XmlRoot><SelectedProject>REQ-42</SelectedProject></XmlRoot>");
                File.WriteAllText(marker, "");
                check.Invoke(form, null);
                Assert.Equal("REQ-42", form.notifyIconProject.BalloonTipText);

                // With the XML gone while the marker is still fresh, the balloon text becomes
                // error.
                File.Delete(xml);
                check.Invoke(form, null);
                Assert.Equal("error", form.notifyIconProject.BalloonTipText);

                File.WriteAllText(xml, "<XmlRoot />");
                // Sleeping 1.3 s ages the marker past a second before the next check, and the text
                // stays error although the XML file exists again.
                System.Threading.Thread.Sleep(1300);
                check.Invoke(form, null);
                Assert.Equal("error", form.notifyIconProject.BalloonTipText);
            }
        }
        finally
        {
            // Files go first because Directory.Delete without recursion fails on a folder that is
            // not empty.
            File.Delete(marker);
            File.Delete(xml);
            if (madeDir) Directory.Delete(dir);
        }
    }

    [Fact]
    public void OpenCreatesOrReadsAndRefusesAMissingFile()
    {
        string path = Path.GetTempFileName();
        // GetTempFileName creates the file, so it is deleted at once to get a path that does not
        // exist.
        File.Delete(path);
        try
        {
            // With create false a missing file is refused. With create true the same path gives a
            // document in which SetElementValue creates the intermediate elements of its path.
            Assert.Throws<FileNotFoundException>(() => new LicXmlFile(path, false));

            var created = new LicXmlFile(path, true);
            created.SetElementValue("LocationList/List/Location", "here");
            Assert.Equal("none", created.GetElementValue("Missing", "none"));
            created.Save();
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", File.ReadAllText(path));

            var opened = new LicXmlFile(path, false);
            Assert.Equal("here", opened.GetElementValue("LocationList/List/Location", "none"));
            // The default root element is XmlRoot.
            Assert.Contains("<XmlRoot>", File.ReadAllText(path));
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void ChildrenAreAddedListedAndRemoved()
    {
        var file = new LicXmlFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"), true);
        file.AddChildElement("Projects/List", "Project", "A");
        file.AddChildElement("Projects/List", "project", "B");
        file.AddChildElement("Projects/List", "Other", "C");
        // Child names match case-insensitively, and an empty name lists every child in insertion
        // order.
        Assert.Equal(new[] { "A", "B" }, file.GetAllChildValues("Projects/List", "PROJECT"));
        Assert.Equal(new[] { "A", "B", "C" }, file.GetAllChildValues("Projects/List", ""));

        // True clears only the children, leaving the element with an empty value. False removes
        // the element itself, so the default comes back.
        file.RemoveElement("Projects/List", true);
        Assert.Empty(file.GetAllChildValues("Projects/List", ""));
        Assert.Equal("", file.GetElementValue("Projects/List", "gone"));
        file.RemoveElement("Projects", false);
        Assert.Equal("gone", file.GetElementValue("Projects", "gone"));
        // Removing the root by its absolute path leaves the document usable, as the following set
        // and get show.
        file.RemoveElement("/XmlRoot", false);
        file.SetElementValue("Kept", "1");
        Assert.Equal("1", file.GetElementValue("Kept", ""));

        // After Clear, Kept reads as missing.
        file.Clear();
        Assert.Equal("gone", file.GetElementValue("Kept", "gone"));
    }

    [Fact]
    public void RenameXmlRootKeepsChildrenAndRefusesAnEmptyName()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        try
        {
            var file = new LicXmlFile(path, true);
            file.SetElementValue("SelectedProject", "P1");
            // An empty root name throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => file.RenameXmlRoot(""));
            file.RenameXmlRoot("LicSvcLoc");
            file.Save();
            Assert.Contains("<LicSvcLoc>", File.ReadAllText(path));
            // Element paths are relative to the root, so SelectedProject is still found under the
            // renamed LicSvcLoc root after reopening.
            Assert.Equal("P1", new LicXmlFile(path, false).GetElementValue("SelectedProject", "empty"));
        }
        finally { File.Delete(path); }
    }
}
