/*
 * Modal picker with two icon tabs, one listing Fluent icons and one listing Windows system icons.
 * Both lists are filled when the form is built, and each entry keeps its reference string and
 * image together in the item's Tag. Accept reads the selection from the list on the visible tab,
 * copies the pair into SelectedIconRef and SelectedImage, and closes with OK. It runs from the OK
 * button, from Enter, or when an item is activated.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI
{
    /// <summary>
    /// Lets the user pick a Fluent icon ("fluent:&lt;tag&gt;") or a Windows system icon
    /// ("sys:..."); after OK, SelectedIconRef holds the reference and SelectedImage its picture.
    /// </summary>
    public class IconPickerForm : Form
    {
        /// <summary>
        /// One size for both rendering the icons and the ImageList cells, so the images are not
        /// rescaled.
        /// </summary>
        private const int IconSize = 40;
        private readonly ListView _lstFluent;
        private readonly ListView _lstSystem;
        private readonly TabControl _tabs;

        public string? SelectedIconRef { get; private set; }
        public Image? SelectedImage { get; private set; }

        public IconPickerForm()
        {
            Text = LocalizationManager.GetString("Lay_PickIcon");
            Size = new Size(640, 520);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            this.SetThemeRole(ThemeRole.Background);

            _lstFluent = CreateList();
            // Tags are listed alphabetically. Tags whose icon comes back null are left out.
            foreach (var tag in ActionIconRegistry.FluentTagToUnicode.Keys.OrderBy(t => t))
            {
                var image = IconProvider.GetActionIcon("fluent:" + tag, ThemeManager.Text, IconSize);
                if (image != null) AddIcon(_lstFluent, "fluent:" + tag, tag, image);
            }

            _lstSystem = CreateList();
            // Common file types come first, then icons from shell32.dll. Entries without an image
            // are skipped.
            foreach (var icon in SystemIconService.GetCommonFileTypes().Concat(SystemIconService.GetShellIcons("shell32.dll", 0, 100)))
            {
                if (icon.Image != null) AddIcon(_lstSystem, icon.Id, icon.DisplayName, icon.Image);
            }

            _tabs = new TabControl { Dock = DockStyle.Fill };
            _tabs.TabPages.Add(new TabPage(LocalizationManager.GetString("Lay_FluentIcons")) { Controls = { _lstFluent } });
            _tabs.TabPages.Add(new TabPage(LocalizationManager.GetString("Lay_SystemIcons")) { Controls = { _lstSystem } });

            var btnOk = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Gen_OK"));
            btnOk.Click += (s, e) => Accept();
            var btnCancel = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Gen_Cancel"));
            btnCancel.DialogResult = DialogResult.Cancel;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 52, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);

            Controls.Add(_tabs);
            Controls.Add(buttons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Activating an item (double-click or Enter) accepts it directly. The 32-bit colour depth
        /// keeps icon transparency.
        /// </summary>
        private ListView CreateList()
        {
            var list = new ListView
            {
                Dock = DockStyle.Fill,
                MultiSelect = false,
                View = View.LargeIcon,
                LargeImageList = new ImageList { ImageSize = new Size(IconSize, IconSize), ColorDepth = ColorDepth.Depth32Bit }
            }.SetThemeRole(ThemeRole.SurfaceHighlight);
            list.ItemActivate += (s, e) => Accept();
            return list;
        }

        private static void AddIcon(ListView list, string iconRef, string name, Image image)
        {
            // The image is stored under its reference string, and the item looks it up by that
            // key.
            list.LargeImageList.Images.Add(iconRef, image);
            // The Tag holds the reference and image as a tuple, so Accept needs no second lookup.
            list.Items.Add(new ListViewItem(name, iconRef) { Tag = (iconRef, image) });
        }

        private void Accept()
        {
            // Tab 0 is the Fluent list; any other index means the system list.
            var list = _tabs.SelectedIndex == 0 ? _lstFluent : _lstSystem;
            // With nothing selected, OK does nothing and the form stays open.
            if (list.SelectedItems.Count == 0) return;
            (SelectedIconRef, SelectedImage) = ((string, Image))list.SelectedItems[0].Tag;
            DialogResult = DialogResult.OK;
        }
    }
}
