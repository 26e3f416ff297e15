/*
 * Builds a help page with a title header above a scrolling area, and a single-column table inside
 * that area holding two cards. The getting-started card shows localized steps and an edit-layout
 * button that raises RequestLayoutEditor for the host to handle. The pairing card shows localized
 * pairing steps, the machine's local IP address and a button that opens a QR pairing dialog. The
 * repository and TCP manager passed to the constructor are used only by the pairing card: the IP
 * is read once when the card is built, and the IP and port are read again on each pairing click.
 */
using System;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Views
{
    public class HelpView : UserControl
    {
        /// <summary>
        /// Read only inside the pairing click handler, to get the current ServerPort from the
        /// loaded config.
        /// </summary>
        private readonly ProfileRepository _repo;
        /// <summary>
        /// Supplies the local IP address and the Security object that creates pairing tokens and is
        /// handed to the pairing dialog.
        /// </summary>
        private readonly TcpServerManager _tcp;

        /// <summary>
        /// Raised with this view as sender when the edit-layout button is clicked; if no handler is
        /// attached, the click does nothing.
        /// </summary>
        public event EventHandler? RequestLayoutEditor;

        public HelpView(ProfileRepository repo, TcpServerManager tcp)
        {
            _repo = repo;
            _tcp = tcp;
            Dock = DockStyle.Fill;
            this.SetThemeRole(ThemeRole.Background);
            ForeColor = MacroDeck.Windows.UI.Themes.ThemeManager.Text;
            // Runs after both fields are assigned, because building the pairing card reads _tcp
            // straight away to fill the IP label.
            InitializeUI();
        }

        private void InitializeUI()
        {
            Panel dashHeader = new Panel { Dock = DockStyle.Top, Height = 100 };
            Controls.Add(dashHeader);
            Label title = UIFactory.CreatePageTitle(LocalizationManager.GetString("Nav_Help"));
            dashHeader.Controls.Add(title);

            Panel scrollContainer = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            Controls.Add(scrollContainer);
            // WinForms docks controls in reverse z-order, so bringing the Fill container to the
            // front makes it docked last, filling the space below the header instead of lying
            // under it.
            scrollContainer.BringToFront();

            // Docked to the top and auto-sized, so the table's height follows its content and the
            // parent's AutoScroll can scroll it; row 0 holds the onboarding card and row 1 the
            // pairing card.
            TableLayoutPanel tlp = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = MacroDeck.Windows.UI.Themes.ThemeManager.ScreenPadding,
                ColumnCount = 1,
                RowCount = 2
            };
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlp.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tlp.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            scrollContainer.Controls.Add(tlp);

            BuildOnboardingPanel(tlp);
            // The call order does not set the card order, because each builder adds its card to an
            // explicit cell.
            BuildPairingGuide(tlp);
        }

        private void BuildOnboardingPanel(TableLayoutPanel tlp)
        {
            // The ?? fallback applies only when GetString returns null; the card then fills its
            // table cell and auto-sizes to its content.
            Panel gettingStartedCard = UIFactory.CreateCard(LocalizationManager.GetString("Dash_WelcomeGuide") ?? "Welcome to PocketDeck Console", 870, 150);
            gettingStartedCard.Dock = DockStyle.Fill;
            gettingStartedCard.Margin = new Padding(0, 0, 0, 20);
            gettingStartedCard.AutoSize = true;
            gettingStartedCard.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            FlowLayoutPanel flp = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, Margin = new Padding(0) };
            gettingStartedCard.Controls.Add(flp);

            Label lblStep0 = new Label { Text = LocalizationManager.GetString("Dash_Step0"), Font = MacroDeck.Windows.UI.Themes.ThemeManager.NormalFont, ForeColor = MacroDeck.Windows.UI.Themes.ThemeManager.TextMuted, AutoSize = true, Margin = new Padding(0, 0, 0, 15) };
            flp.Controls.Add(lblStep0);

            // Wrapping lets the button and the two step titles move to a new line when the card is
            // narrow.
            FlowLayoutPanel flpActions = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, WrapContents = true, AutoSize = true, Margin = new Padding(0) };
            flp.Controls.Add(flpActions);

            RoundedButton btnShowLayout = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Dash_EditLayout") ?? "Edit Layout");
            btnShowLayout.Width = 150;
            btnShowLayout.Margin = new Padding(0, 0, 20, 0);
            btnShowLayout.Click += (s, e) => RequestLayoutEditor?.Invoke(this, EventArgs.Empty);
            flpActions.Controls.Add(btnShowLayout);

            Label lblStep2 = new Label { Text = LocalizationManager.GetString("Dash_Step2_Title"), Font = new Font("Segoe UI", 10, FontStyle.Bold), ForeColor = MacroDeck.Windows.UI.Themes.ThemeManager.Text, AutoSize = true, Margin = new Padding(0, 8, 20, 0) };
            flpActions.Controls.Add(lblStep2);

            Label lblStep3 = new Label { Text = LocalizationManager.GetString("Dash_Step3_Title"), Font = new Font("Segoe UI", 10, FontStyle.Bold), ForeColor = MacroDeck.Windows.UI.Themes.ThemeManager.Text, AutoSize = true, Margin = new Padding(0, 8, 20, 0) };
            flpActions.Controls.Add(lblStep3);

            tlp.Controls.Add(gettingStartedCard, 0, 0);
        }

        private void BuildPairingGuide(TableLayoutPanel tlp)
        {
            Panel card = UIFactory.CreateCard(LocalizationManager.GetString("Dev_PairingGuide") ?? "Pairing Guide");
            card.Dock = DockStyle.Fill;
            card.AutoSize = true;
            card.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            card.SetThemeRole(ThemeRole.SurfaceHighlight);
            tlp.Controls.Add(card, 0, 1);

            // No rows are declared, so each control added below goes into the next row of the
            // single column: three step labels, the IP panel, then the QR button.
            TableLayoutPanel tlpPairing = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, ColumnCount = 1 };
            tlpPairing.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            card.Controls.Add(tlpPairing);

            Label lblStep1 = new Label { Text = LocalizationManager.GetString("Dev_Step1"), AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Margin = new Padding(0, 0, 0, 10), Font = MacroDeck.Windows.UI.Themes.ThemeManager.NormalFont, ForeColor = MacroDeck.Windows.UI.Themes.ThemeManager.Text };
            tlpPairing.Controls.Add(lblStep1);

            Label lblStep2 = new Label { Text = LocalizationManager.GetString("Dev_Step2"), AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Margin = new Padding(0, 0, 0, 10), Font = MacroDeck.Windows.UI.Themes.ThemeManager.NormalFont, ForeColor = MacroDeck.Windows.UI.Themes.ThemeManager.Text };
            tlpPairing.Controls.Add(lblStep2);

            Label lblStep3 = new Label { Text = LocalizationManager.GetString("Dev_Step3"), AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Margin = new Padding(0, 0, 0, 10), Font = MacroDeck.Windows.UI.Themes.ThemeManager.NormalFont, ForeColor = MacroDeck.Windows.UI.Themes.ThemeManager.Text };
            tlpPairing.Controls.Add(lblStep3);

            // Caps the width of the auto-sized labels so their text wraps instead of widening the
            // table. For example, a client width of 500 minus a horizontal margin of 0 gives a cap
            // of 500, and a height of 0 leaves the height unlimited. The cap is skipped while the
            // width is not positive. lblStep1's margin is used for all three labels because they
            // share the same margin.
            tlpPairing.SizeChanged += (s, e) =>
            {
                int w = tlpPairing.ClientSize.Width - lblStep1.Margin.Horizontal;
                if (w > 0)
                {
                    lblStep1.MaximumSize = new Size(w, 0);
                    lblStep2.MaximumSize = new Size(w, 0);
                    lblStep3.MaximumSize = new Size(w, 0);
                }
            };

            Panel pnlIp = new Panel { Height = 45, Dock = DockStyle.Fill, Margin = new Padding(0, 5, 0, 0), BorderStyle = BorderStyle.FixedSingle }.SetThemeRole(ThemeRole.Background);
            tlpPairing.Controls.Add(pnlIp);

            // The address text is set once here and is not refreshed afterwards; the click handler
            // fetches it again on its own.
            Label lblIP = new Label { Text = _tcp.GetLocalIPAddress(true), AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Consolas", 20, FontStyle.Bold), ForeColor = MacroDeck.Windows.UI.Themes.ThemeManager.Accent };
            pnlIp.Controls.Add(lblIP);

            RoundedButton btnPairQR = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Dev_PairQR") ?? "Emparelhar Android por QR / Pair Android via QR");
            btnPairQR.Dock = DockStyle.Top;
            btnPairQR.Height = 40;
            btnPairQR.Margin = new Padding(0, 15, 0, 0);
            btnPairQR.Click += (s, e) =>
            {
                // The IP and the port are read on every click, so the token matches the config as
                // it is at that moment.
                string ip = _tcp.GetLocalIPAddress(true);
                int port = _repo.LoadConfig().ServerPort;
                var token = _tcp.Security.GeneratePairingToken(ip, port);
                // The dialog is modal and is disposed by the using block once ShowDialog returns.
                using (var dlg = new Forms.PairingForm(token, _tcp.Security, ip, port)) dlg.ShowDialog();
            };
            tlpPairing.Controls.Add(btnPairQR);
        }
    }
}
