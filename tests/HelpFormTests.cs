/*
 * Tests the help window. Each test opens a helpForm whose private path field points at the tests'
 * output folder. It then selects a topic in listBox1 and reads the text and colour of
 * richTextBox1. The first test runs from the output folder and expects each topic's own
 * description. The second runs from a new empty folder, expects the red not-found notice, and then
 * restores the current directory.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Bitmap_Compress;
using Xunit;

public class HelpFormTests
{
    static Control Find(helpForm form, string name)
    {
        // Searches nested controls too and takes the first match; indexing the empty array throws
        // if no control has that name.
        return form.Controls.Find(name, true)[0];
    }

    static helpForm Open()
    {
        helpForm form = new helpForm();
        // Under the test host Application.StartupPath is the host's folder; the program's is the
        // folder it runs from, which holds help/ like the tests' output folder.
        typeof(helpForm).GetField("path", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(form, AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        return form;
    }

    static string Select(helpForm form, string topic)
    {
        ((ListBox)Find(form, "listBox1")).SelectedItem = topic;
        // A found description must leave the text black; only the missing-file notice turns it
        // red.
        Assert.Equal(Color.Black, Find(form, "richTextBox1").ForeColor);
        return Find(form, "richTextBox1").Text;
    }

    [Fact]
    public void TopicsShowTheirOwnDescriptions()
    {
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        using (helpForm form = Open())
        {
            // Before any selection, the form shows its general help heading.
            Assert.StartsWith("Bitmap Compress Help", Find(form, "richTextBox1").Text);
            Assert.StartsWith("General", Select(form, "General"));
            Assert.StartsWith("Huffman", Select(form, " - Huffman"));
            Assert.StartsWith("Tools", Select(form, "Tools"));
            Assert.StartsWith("Greyscale", Select(form, "Greyscale"));
            Assert.StartsWith("Info", Select(form, " - About"));
        }
    }

    [Fact]
    public void MissingDescriptionShowsTheRedNotice()
    {
        string empty = Images.TempFile();
        Directory.CreateDirectory(empty);
        string before = Environment.CurrentDirectory;
        Environment.CurrentDirectory = empty;
        try
        {
            using (helpForm form = Open())
            {
                ((ListBox)Find(form, "listBox1")).SelectedItem = "Greyscale";
                Assert.Equal("Description file not found!", Find(form, "richTextBox1").Text);
                Assert.Equal(Color.Red, Find(form, "richTextBox1").ForeColor);
            }
        }
        finally
        {
            // The current directory is process-wide, so restoring it in finally keeps later tests
            // from running in the empty folder.
            Environment.CurrentDirectory = before;
        }
    }
}
