/*
 * Shows a help window: a list of topic names on the left and, to its right, a read-only rich-text
 * pane that shows the RTF help page for the chosen topic. The constructor builds the layout, hooks
 * the selection handler, fills the list and loads a start page. The handler chooses the file by
 * matching the selected item's text against the switch labels, so each list string and its case
 * label must stay identical. Every load resets the text colour and falls back to a red "not found"
 * notice if the file cannot be read.
 */
#region usings

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Bitmap_Compress
{
    /// <summary>
    /// Help form
    /// </summary>
    public class helpForm : Form
    {
        /// <summary>
        /// Despite its name, this panel is docked to the left edge at a fixed width of 183 and
        /// holds the topic list.
        /// </summary>
        private Panel rightPanel;
        /// <summary>
        /// Topic list filling its panel. Each item's display text doubles as the lookup key in the
        /// selection handler, including any leading " - " or " - - " prefix.
        /// </summary>
        private ListBox listBox1;
        /// <summary>
        /// Fills the remaining client area beside the topic list and hosts the help text box.
        /// </summary>
        private Panel leftPanel;
        /// <summary>
        /// Read-only viewer for the RTF help pages. It is also where the red error notice is
        /// written when a page cannot be loaded.
        /// </summary>
        private RichTextBox richTextBox1;

        /// <summary>
        /// Directory of the executable. Only some topics build their file path from this field; the
        /// others use "./help/", which resolves against the process's current working directory,
        /// and that directory can differ from this one.
        /// </summary>
        private string path = Application.StartupPath.ToString();

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when a designer container was created and the call comes
            // from Dispose() rather than a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call releases the form's own handle and its child controls, including the
            // panels and text box created in InitializeComponent.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(helpForm));
            this.rightPanel = new System.Windows.Forms.Panel();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.rightPanel.SuspendLayout();
            this.leftPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // rightPanel
            // 
            this.rightPanel.Controls.Add(this.listBox1);
            this.rightPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.rightPanel.Location = new System.Drawing.Point(0, 0);
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(183, 555);
            this.rightPanel.TabIndex = 0;
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 16;
            this.listBox1.Location = new System.Drawing.Point(0, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(183, 555);
            this.listBox1.TabIndex = 0;
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.richTextBox1);
            this.leftPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftPanel.Location = new System.Drawing.Point(183, 0);
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(499, 555);
            this.leftPanel.TabIndex = 1;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(499, 555);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Text = "";
            // 
            // helpForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(682, 555);
            this.Controls.Add(this.leftPanel);
            this.Controls.Add(this.rightPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(700, 600);
            this.Name = "helpForm";
            this.Text = "Help";
            this.rightPanel.ResumeLayout(false);
            this.leftPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public helpForm()
        { 
            // required constructor for form
            InitializeComponent();

            // eventhandler
            this.listBox1.SelectedIndexChanged += new EventHandler(listBox1_SelectedIndexChanged);

            // adding items to listbox
            this.listBox1.Items.Add("General");
            // Shares general.rtf with "General" in the handler, so both entries show the same
            // page.
            this.listBox1.Items.Add("Program");
            // Sub-entries carry a leading " - " that is part of the match key; trimming or
            // re-spacing this text would send the selection to the default branch instead of
            // open.rtf.
            this.listBox1.Items.Add(" - Open...");
            this.listBox1.Items.Add(" - Save");
            this.listBox1.Items.Add(" - Save As...");
            this.listBox1.Items.Add(" - Exit");
            // Section heading with its own page, comp.rtf, rather than a non-selectable separator;
            // every entry in this list loads some file when clicked.
            this.listBox1.Items.Add("Compressions");
            this.listBox1.Items.Add("Lossless");
            this.listBox1.Items.Add(" - Huffman");
            this.listBox1.Items.Add(" - RLE");
            // Heading for the lossy methods. The two entries below it load their pages through
            // "./help/" rather than the startup-directory path.
            this.listBox1.Items.Add("Lossy");
            this.listBox1.Items.Add(" - RLE tolerance");
            this.listBox1.Items.Add(" - RLE tolerance average");
            // From this heading down to the end of the list, every topic page is loaded through
            // the relative "./help/" path.
            this.listBox1.Items.Add("Tools");
            this.listBox1.Items.Add("Dithering");
            this.listBox1.Items.Add(" - Floyd-Steinberg");
            // Two-level entries use the prefix " - - "; both this one and the next load floyd.rtf,
            // the same page as their parent.
            this.listBox1.Items.Add(" - - Colorful");
            // " - - Black / White" and the later top-level "Black / White" are different strings,
            // so they reach different cases: floyd.rtf for this one and bw.rtf for the other.
            this.listBox1.Items.Add(" - - Black / White");
            this.listBox1.Items.Add(" - Mixing pixels");
            this.listBox1.Items.Add(" - - Corner view1");
            this.listBox1.Items.Add(" - - Corner view2");
            this.listBox1.Items.Add(" - - Center view");
            // The entries from here to "Color Scheme" each map to their own file: grey, bw, decr,
            // count, rotate and scheme.
            this.listBox1.Items.Add("Greyscale");
            this.listBox1.Items.Add("Black / White");
            this.listBox1.Items.Add("Decrease colors");
            this.listBox1.Items.Add("Count colors");
            this.listBox1.Items.Add("Rotate");
            this.listBox1.Items.Add("Color Scheme");
            // "Info" and both of its sub-entries load the same file, help.rtf.
            this.listBox1.Items.Add("Info");
            this.listBox1.Items.Add(" - Help");
            this.listBox1.Items.Add(" - About");

            // implement the desciption text
            try
            {
                // Runs after the list is filled, and no item is selected yet, so the handler has
                // not fired and this start page is what the window first shows. The path is
                // relative to the working directory, not to the path field.
                richTextBox1.LoadFile("./help/start.rtf", RichTextBoxStreamType.RichText);
            }
            catch (Exception fileNotFound)
            {
                // If the start page fails to load, the message is written to standard output and
                // the box shows the same red notice as the topic handler below.
                Console.WriteLine(fileNotFound.Message);
                // ForeColor is set before the text is assigned, so the notice appears in red. It
                // stays red until a later topic load resets it to black.
                richTextBox1.ForeColor = Color.Red;
                richTextBox1.Text = "Description file not found!";
            }
        }

        #endregion

        #region description of list items

        /// <summary>
        /// Eventhandling for the help list box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index of the newly selected item. It is used only to fetch the item's text, which
            // drives the switch.
            int listIndex = this.listBox1.SelectedIndex;
            // Items were added as strings, so ToString returns the exact text that the case labels
            // compare against, leading spaces included.
            string listItem = this.listBox1.Items[listIndex].ToString();

            // search description of corresponding item
            switch (listItem)
            {
                // Each case follows the same steps: restore black, load the RTF file (replacing
                // both the text and its formatting), and on any failure write the message to
                // standard output and show the red notice.
                case "General":
                    try
                    {
                        // The colour is reset first because an earlier failed load may have left
                        // the box red. Without this step, plain text from a later successful load
                        // could still take the red colour.
                        richTextBox1.ForeColor = Color.Black;
                        // Builds an absolute location from the startup directory. For example,
                        // with the executable in directory D, this loads D/help/general.rtf
                        // whatever the current working directory is.
                        richTextBox1.LoadFile(path + "/help/general.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        // LoadFile can fail both when the file is missing or unreadable and when
                        // the file is not valid RTF. Catching Exception routes both to the same
                        // notice.
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Loads the same file as "General"; changing one file name does not affect the
                // other.
                case "Program":
                    try
                    {
                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile(path + "/help/general.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // The name "Open..." maps to open.rtf; the trailing dots belong to the label and
                // must match the list text.
                case " - Open...":
                    try
                    {
                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile(path + "/help/open.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // " - Save" and " - Save As..." are separate labels with separate files, save.rtf
                // and saveas.rtf.
                case " - Save":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile(path + "/help/save.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case " - Save As...":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile(path + "/help/saveas.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Loads exit.rtf from the startup directory; the relative-path cases start further
                // down.
                case " - Exit":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile(path + "/help/exit.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Heading case with its own page, comp.rtf, loaded from the startup directory like
                // the other entries above "Lossy".
                case "Compressions":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile(path + "/help/comp.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Loads lossless.rtf; the two sub-entries that follow each have their own file.
                case "Lossless":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile(path + "/help/lossless.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case " - Huffman":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        // The file name on disk must be spelled exactly as written here,
                        // huffmann.rtf, for this topic to load.
                        richTextBox1.LoadFile(path + "/help/huffmann.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // rle.rtf is the last page, in list order, that is loaded through the path field.
                case " - RLE":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile(path + "/help/rle.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Loads lossy.rtf through the startup directory. The two sub-topics right after it
                // switch to the relative "./help/" form.
                case "Lossy":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile(path + "/help/lossy.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case " - RLE tolerance":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        // From this case on, every file is opened relative to the current working
                        // directory, so these pages load only when that directory contains a help
                        // folder.
                        richTextBox1.LoadFile("./help/rletol.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case " - RLE tolerance average":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        // Loads rleavg.rtf, a different file from the plain tolerance entry just
                        // above.
                        richTextBox1.LoadFile("./help/rleavg.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case "Tools":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        // Tools heading page; every case after this one also uses the relative
                        // path.
                        richTextBox1.LoadFile("./help/tools.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case "Dithering":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        // This topic loads dith.rtf, like " - Mixing pixels"; " - Floyd-Steinberg"
                        // and its two sub-entries below load floyd.rtf.
                        richTextBox1.LoadFile("./help/dith.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case " - Floyd-Steinberg":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        // Floyd-Steinberg and both of its " - - " sub-entries load floyd.rtf, so
                        // all three show the same page.
                        richTextBox1.LoadFile("./help/floyd.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case " - - Colorful":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/floyd.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case " - - Black / White":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/floyd.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // The mixing entry and its three view sub-entries all reuse dith.rtf, the same
                // page as "Dithering".
                case " - Mixing pixels":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/dith.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // "Corner view1" and "Corner view2" differ only in their final digit, and both
                // must match the list strings character for character.
                case " - - Corner view1":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/dith.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case " - - Corner view2":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/dith.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case " - - Center view":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/dith.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Loads grey.rtf. The label is spelled "Greyscale", so the list text must use the
                // same spelling.
                case "Greyscale":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/grey.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Matches only the top-level entry without a prefix; the " - - Black / White"
                // sub-entry is handled in the Floyd-Steinberg group.
                case "Black / White":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/bw.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Loads decr.rtf for the colour-reduction topic.
                case "Decrease colors":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/decr.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Loads count.rtf for the colour-counting topic.
                case "Count colors":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/count.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Loads rotate.rtf.
                case "Rotate":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/rotate.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Loads scheme.rtf; the case must match the list text's capital "S" in "Scheme"
                // exactly.
                case "Color Scheme":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/scheme.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // The three info cases are identical apart from their labels, and all of them show
                // help.rtf.
                case "Info":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/help.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                case " - Help":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/help.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // Last explicit label; it likewise loads help.rtf.
                case " - About":
                    try
                    {

                        richTextBox1.ForeColor = Color.Black;
                        richTextBox1.LoadFile("./help/help.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    break;
                // default: description of general use
                default:
                    // Every string added in the constructor has its own case, so this branch runs
                    // only if an item's text stops matching its label.
                    try
                    {
                        richTextBox1.ForeColor = Color.Black;
                        // Loads the same start page as the constructor and uses the same relative
                        // path, so an unmatched item returns the pane to the opening view.
                        richTextBox1.LoadFile("./help/start.rtf", RichTextBoxStreamType.RichText);
                    }
                    catch (Exception fileNotFound)
                    {
                        Console.WriteLine(fileNotFound.Message);
                        richTextBox1.ForeColor = Color.Red;
                        richTextBox1.Text = "Description file not found!";
                    }
                    // When this branch fails, the result is the same red notice as in every other
                    // case.
                    break;
            }
        }

        #endregion
    }
}
