/*
 * Lays out a three-column editor and keeps the preview in step with the template and data boxes
 * through the engine plugin chosen in the drop-down. Choosing an engine cleans the previous one,
 * initialises the new one and replays the data. A data edit parses the XML box, hands it to the
 * engine and then re-renders the template. A template edit renders alone. Faults are written to
 * the status line rather than escaping the handlers, and the current engine is cleaned when the
 * window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using norrivik.templateEditor;
using norrivik.templateEditor.plugin;

namespace VelocityTemplateEditor
{
    /// <summary>
    /// Template, data and preview side by side; every edit goes through the chosen engine.
    /// </summary>
    class MainWindow : Form
    {
        /// <summary>
        /// Copied from the constructor argument so that each drop-down index maps to the plugin at
        /// the same position, since items are added in this list's order.
        /// </summary>
        private List<TemplateEnginePlugin> plugins;
        /// <summary>
        /// Null until the first selection, which is why every handler checks it before use.
        /// </summary>
        private TemplateEnginePlugin engine;
        private ComboBox engineList = new ComboBox();
        private TextBox templateBox = new TextBox();
        private TextBox dataBox = new TextBox();
        private TextBox previewBox = new TextBox();
        private Label statusLine = new Label();

        public MainWindow(ICollection<TemplateEnginePlugin> plugins)
        {
            this.plugins = new List<TemplateEnginePlugin>(plugins);
            Text = "Velocity Template Editor";
            Width = 1000;
            Height = 600;
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.Dock = DockStyle.Fill;
            panel.ColumnCount = 3;
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            String[] titles = { "Template", "Data", "Preview" };
            TextBox[] boxes = { templateBox, dataBox, previewBox };
            for (int i = 0; i < boxes.Length; i++)
            {
                panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100 / 3f));
                Label title = new Label();
                title.Text = titles[i];
                panel.Controls.Add(title, i, 0);
                // Gives templateBox, dataBox and previewBox, the names the tests look up with
                // Controls.Find.
                boxes[i].Name = titles[i].ToLower() + "Box";
                boxes[i].Multiline = true;
                boxes[i].ScrollBars = ScrollBars.Both;
                boxes[i].Dock = DockStyle.Fill;
                panel.Controls.Add(boxes[i], i, 1);
            }
            previewBox.ReadOnly = true;
            engineList.Name = "engineList";
            engineList.DropDownStyle = ComboBoxStyle.DropDownList;
            engineList.Dock = DockStyle.Top;
            statusLine.Name = "statusLine";
            statusLine.Dock = DockStyle.Bottom;
            Controls.Add(panel);
            Controls.Add(engineList);
            Controls.Add(statusLine);

            foreach (TemplateEnginePlugin plugin in this.plugins)
            {
                engineList.Items.Add(plugin.getTemplateEngineName());
            }
            // Handlers are attached after the list is filled, so selecting index 0 below fires
            // chooseEngine and the first plugin is initialised at once.
            engineList.SelectedIndexChanged += chooseEngine;
            dataBox.TextChanged += dataChanged;
            templateBox.TextChanged += templateChanged;
            FormClosed += windowClosed;
            // With no plugins nothing is selected and engine stays null, so typing changes neither
            // the preview nor the status line.
            if (engineList.Items.Count > 0)
            {
                engineList.SelectedIndex = 0;
            }
        }

        private void chooseEngine(object sender, EventArgs e)
        {
            if (engine != null)
            {
                engine.clean();
            }
            engine = plugins[engineList.SelectedIndex];
            engine.init();
            // The new engine has seen no data yet, so the data is sent again; dataChanged then
            // renders the template as well.
            dataChanged(sender, e);
        }

        private void dataChanged(object sender, EventArgs e)
        {
            if (engine == null)
            {
                return;
            }
            try
            {
                engine.onDataChanged(ContextCreator.createFromXml(dataBox.Text));
            }
            catch (Exception ex)
            {
                // The data is typed live, so it is often incomplete XML.
                statusLine.Text = "DATA: " + ex.Message;
                // Returning here skips rendering, so the preview keeps its last good output while
                // the XML is broken.
                return;
            }
            // Renders again because new data can change the output of an unchanged template.
            templateChanged(sender, e);
        }

        private void templateChanged(object sender, EventArgs e)
        {
            if (engine == null)
            {
                return;
            }
            try
            {
                previewBox.Text = engine.onTemplateChanged(templateBox.Text);
                // A successful render clears any earlier fault message.
                statusLine.Text = "";
            }
            catch (TemplateEngineException ex)
            {
                // The preview is left as it was, so a half-typed template does not blank the last
                // good output.
                statusLine.Text = ex.ErrorSource + ": " + ex.Message;
            }
        }

        private void windowClosed(object sender, FormClosedEventArgs e)
        {
            if (engine != null)
            {
                engine.clean();
            }
        }
    }
}
