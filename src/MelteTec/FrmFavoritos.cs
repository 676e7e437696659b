/*
 * Shows the saved favorites in an owner-drawn list and lets the user open or delete them. The list
 * is loaded from FavoritosManager at construction and reloaded after each deletion.
 * Double-clicking an item navigates the WebView2 passed in and closes the window. A right click
 * first selects the item under the cursor, so the context menu's delete acts on that item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;

namespace MelteTec
{
    public class FrmFavoritos : Form
    {
        private ListBox lstFavoritos;
        /// <summary>
        /// Browser owned by the caller that a double-click navigates. It is checked for null and
        /// disposal before each use.
        /// </summary>
        private WebView2 _navegadorAlvo;
        private System.ComponentModel.IContainer components;

        public FrmFavoritos(WebView2 navegador)
        {
            try { this.Icon = Properties.Resources.logo_zalritia_16x16; } catch { }
            _navegadorAlvo = navegador;
            // ConfigurarVisual must run before CarregarLista because it creates lstFavoritos.
            InitializeComponent();
            ConfigurarVisual();
            CarregarLista();
        }

        private void ConfigurarVisual()
        {
            // The ?? keeps Text from being null when the resource string is missing.
            this.Text = Properties.Resources.Msg_Favoritos ?? "";
            this.Size = new Size(400, 500);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.BackColor = ColorTranslator.FromHtml("#181E36");
            this.ForeColor = Color.White;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.DoubleBuffered = true;

            // Título
            Label lblTitulo = new Label
            {
                Text = "⭐ " + Properties.Resources.Msg_MeusFavoritos,
                Dock = DockStyle.Top,
                Height = 40,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                BackColor = ColorTranslator.FromHtml("#252A40"),
                ForeColor = Color.White
            };

            // Lista com Owner Draw
            lstFavoritos = new ListBox
            {
                Dock = DockStyle.Fill,
                BackColor = ColorTranslator.FromHtml("#181E36"),
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 10),
                BorderStyle = BorderStyle.None,
                ItemHeight = 30,
                DrawMode = DrawMode.OwnerDrawFixed,
                IntegralHeight = false
            };

            // Draws only the item's Nome. Entries that are not FavoritoItem get a background and
            // focus rectangle but no text. Drawing errors are swallowed so one bad item does not
            // stop painting.
            lstFavoritos.DrawItem += (s, e) =>
            {
                try
                {
                    // Out-of-range indexes, such as -1 on an empty list, return before anything is
                    // drawn.
                    if (e.Index < 0 || e.Index >= lstFavoritos.Items.Count) return;
                    e.DrawBackground();
                    var g = e.Graphics;
                    var item = lstFavoritos.Items[e.Index] as FavoritoItem;
                    if (item != null)
                    {
                        var brush = (e.State & DrawItemState.Selected) == DrawItemState.Selected ? Brushes.Cyan : Brushes.White;

                        string exibirNome = item.Nome;
                        // Names longer than 50 characters are cut to 47 plus "...", so the
                        // displayed text is at most 50 characters.
                        if (exibirNome.Length > 50) exibirNome = exibirNome.Substring(0, 47) + "...";

                        g.DrawString(exibirNome, e.Font, brush, e.Bounds.X + 5, e.Bounds.Y + 5);
                    }
                    e.DrawFocusRectangle();
                }
                catch { }
            };

            // Eventos
            lstFavoritos.DoubleClick += (s, e) => {
                if (lstFavoritos.SelectedItem is FavoritoItem item && _navegadorAlvo != null && !_navegadorAlvo.IsDisposed)
                {
                    _navegadorAlvo.CoreWebView2.Navigate(item.Url);
                    this.Close();
                }
            };

            lstFavoritos.MouseDown += (s, e) => {
                if (e.Button == MouseButtons.Right)
                {
                    // A right click does not change the selection on its own, so it is set here
                    // before the menu opens. A click below the last item gives -1 and leaves the
                    // selection as it was.
                    int index = lstFavoritos.IndexFromPoint(e.Location);
                    if (index >= 0 && index < lstFavoritos.Items.Count) lstFavoritos.SelectedIndex = index;
                }
            };

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("🗑 " + Properties.Resources.Msg_ExcluirFavorito, null, (s, e) => {
                if (lstFavoritos.SelectedItem is FavoritoItem item)
                {
                    if (MessageBox.Show(Properties.Resources.Msg_Remover + " '" + item.Nome + "'?",
                                        Properties.Resources.Msg_Confirmar, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        FavoritosManager.Remover(item.Url);
                        // Reloads the list so it matches what FavoritosManager holds after the
                        // removal.
                        CarregarLista();
                    }
                }
            });
            lstFavoritos.ContextMenuStrip = menu;

            // The Fill list is added before the Top label so the label is docked first and the
            // list takes the remaining space.
            this.Controls.Add(lstFavoritos);
            this.Controls.Add(lblTitulo);
        }

        private void CarregarLista()
        {
            // BeginUpdate stops repainting while the list is rebuilt; the finally block resumes
            // painting even if Carregar throws.
            lstFavoritos.BeginUpdate();
            try
            {
                lstFavoritos.Items.Clear();
                var lista = FavoritosManager.Carregar();
                foreach (var item in lista) lstFavoritos.Items.Add(item);
            }
            finally { lstFavoritos.EndUpdate(); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets defaults that ConfigurarVisual replaces right after with its own size and title.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Text = "FrmFavoritos";
        }
    }
}
