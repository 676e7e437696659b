/*
 * Shows WebView2 downloads as cards in a window, saves their history to a JSON file next to the
 * executable, and restores that history on startup. Callers reach one lazily created window
 * through Instance. AdicionarDownload takes a live CoreWebView2DownloadOperation, puts a
 * NativeItem at the front of the history, saves it and builds a card whose handlers follow the
 * operation's byte and state events. Cards restored from disk have no live operation, so
 * unfinished entries become interrupted and offer a retry that either raises OnRequestDownload or
 * opens a hidden FrmNavegadorWeb. History entries and card Tags are the same NativeItem objects,
 * so card handlers change exactly what SalvarHistorico writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;

namespace MelteTec
{
    public class FrmGerenciadorNativo : Form
    {
        /// <summary>
        /// Holds the window that Instance hands out. It is replaced only after the previous one has
        /// been disposed.
        /// </summary>
        private static FrmGerenciadorNativo _instance;
        /// <summary>
        /// Number of downloads added through AdicionarDownload that have not yet reached Completed
        /// or a non-resumable interruption. It goes up once per added download and down in the
        /// StateChanged handler.
        /// </summary>
        private int _downloadsAtivos = 0;
        /// <summary>
        /// Released in Dispose only when it is non-null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Creates the form on first access, and again whenever the stored one is disposed, such as
        /// after a close that was not started by the user.
        /// </summary>
        public static FrmGerenciadorNativo Instance
        {
            get
            {
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new FrmGerenciadorNativo();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Garante que a janela seja exibida usando as propriedades nativas corretas dos Forms
        /// </summary>
        public void Exibir()
        {
            // Shows the form only if it is hidden, then restores it from minimized, so the final
            // BringToFront acts on a visible, normal-sized window.
            if (!this.Visible)
            {
                this.Show();
            }

            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }

            this.BringToFront();
        }
        /// <summary>
        /// True while the counter says at least one added download is still running or paused.
        /// </summary>
        public bool TemDownloadsEmAndamento => _downloadsAtivos > 0;

        private FlowLayoutPanel panelLista;
        private Label lblTitulo;
        /// <summary>
        /// Kept newest first: AdicionarDownload inserts at index 0. This exact list is what
        /// SalvarHistorico serializes.
        /// </summary>
        private List<NativeItem> _historico = new List<NativeItem>();
        

        /// <summary>
        /// Raised by a card's retry action with the stored URL, but only when a FrmNavegadorWeb is
        /// already open.
        /// </summary>
        public event Action<string> OnRequestDownload;

        /// <summary>
        /// The history file sits in the application's base directory, so every user of that install
        /// shares the same file.
        /// </summary>
        private readonly string _jsonPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "native_history.json");

        /// <summary>
        /// The layout must be built first, because CarregarHistorico adds cards straight into
        /// panelLista.
        /// </summary>
        public FrmGerenciadorNativo()
        {
            ConfigurarVisual();
            CarregarHistorico();
        }

        /// <summary>
        /// When the user closes the window it is only hidden, so the instance, its cards and its
        /// live download handlers stay alive. Other close reasons, such as application shutdown,
        /// save the history and let the form really close.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
            else
            {
                
                this.SalvarHistorico();
                base.OnFormClosing(e);
            }
        }

        private void ConfigurarVisual()
        {
            this.Size = new Size(450, 600);

            // A failure while reading the icon resource is ignored, which leaves the default form
            // icon in place.
            try
            {
                this.Icon = Properties.Resources.logo_zalritia_16x16;
            }
            catch
            {
                // Fallback silencioso se o ícone não estiver nos recursos
            }

            this.Text = Properties.Resources.Msg_Gerenciador_Downloads_Browser;
            this.ShowIcon = true;

            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.BackColor = ColorTranslator.FromHtml("#181E36");
            this.ForeColor = Color.White;

            Panel panelTop = new Panel
            {
                Dock = DockStyle.Top,
                Height = 45,
                BackColor = ColorTranslator.FromHtml("#252A40")
            };

            lblTitulo = new Label
            {
                Text = "Downloads",
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleLeft,
                Dock = DockStyle.Fill,
                Padding = new Padding(15, 0, 0, 0),
                Font = new Font("Segoe UI", 11, FontStyle.Bold),
                ForeColor = Color.White
            };

            var btnClear = new Button
            {
                Text = Properties.Resources.Msg_Limpar_Concluidos,
                Dock = DockStyle.Right,
                Width = 120,
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.Silver,
                Cursor = Cursors.Hand,
                Font = new Font("Segoe UI", 8)
            };
            btnClear.FlatAppearance.BorderSize = 0;
            // The button clears only finished entries, after the user confirms. See
            // LimparHistorico.
            btnClear.Click += (s, e) => LimparHistorico();

            panelTop.Controls.Add(btnClear);
            panelTop.Controls.Add(lblTitulo);
            this.Controls.Add(panelTop);

            panelLista = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                BackColor = ColorTranslator.FromHtml("#181E36"),
                Padding = new Padding(0, 5, 0, 20)
            };
            this.Controls.Add(panelLista);

            // SendToBack moves panelTop to the end of the control collection and BringToFront
            // moves panelLista to index 0. Docking then places the top bar first, and the Fill
            // list takes the space below it instead of running underneath it.
            panelTop.SendToBack();
            panelLista.BringToFront();
        }

        
        private void CarregarHistorico()
        {
            // Read or parse errors are swallowed. If parsing fails, the history stays as the empty
            // list set at construction.
            try
            {
                if (File.Exists(_jsonPath))
                {
                    string json = File.ReadAllText(_jsonPath);
                    // A file whose content is the JSON literal null deserializes to null, so it is
                    // replaced with an empty list.
                    _historico = JsonConvert.DeserializeObject<List<NativeItem>>(json) ?? new List<NativeItem>();

                    
                    // O mais recente vem primeiro e cada card entra no topo: adiciona do mais antigo ao mais novo
                    foreach (var item in Enumerable.Reverse(_historico))
                    {
                        // Nothing from an earlier run still has a live operation, so unfinished
                        // entries are closed as interrupted. The save after the loop writes that
                        // change back to the file.
                        if (!item.IsFinished)
                        {
                            item.Status = Properties.Resources.Msg_Interrompido;
                            item.WasInterrupted = true;
                            item.IsFinished = true;
                        }
                        // Passing null means the card gets no progress handlers and shows only the
                        // finished or retry state.
                        AdicionarCardVisual(item, null);
                    }
                    SalvarHistorico();
                }
            }
            catch { }
        }

        /// <summary>
        /// Rewrites the whole file from _historico on every call. Write errors are ignored, so the
        /// file can fall behind the in-memory list.
        /// </summary>
        private void SalvarHistorico()
        {
            try
            {
                string json = JsonConvert.SerializeObject(_historico, Formatting.Indented);
                File.WriteAllText(_jsonPath, json);
            }
            catch { }
        }

        private void LimparHistorico()
        {
            if (MessageBox.Show(Properties.Resources.Msg_LimparhistoricoDownloadsConcluidos, Properties.Resources.Msg_Limpar,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Walks backwards so that RemoveAt does not shift indexes the loop has yet to
                // visit. Only cards whose Tag item is finished are removed; live downloads stay.
                for (int i = panelLista.Controls.Count - 1; i >= 0; i--)
                {
                    var ctrl = panelLista.Controls[i];
                    var itemData = ctrl.Tag as NativeItem;
                    if (itemData != null && itemData.IsFinished)
                    {
                        panelLista.Controls.RemoveAt(i);
                        ctrl.Dispose();
                    }
                }
                // Applies the same IsFinished filter to the list, which keeps the history and the
                // panel in step.
                _historico.RemoveAll(x => x.IsFinished);

                SalvarHistorico();
            }
        }

        /// <summary>
        /// Brings the window forward, counts one more active download, stores the entry and saves
        /// at once, then builds a card tied to the live operation.
        /// </summary>
        public void AdicionarDownload(CoreWebView2DownloadOperation download)
        {
            
            if (!this.Visible)
            {
                this.Show();
            }
            this.BringToFront();

            _downloadsAtivos++;

            var newItem = new NativeItem
            {
                Nome = Path.GetFileName(download.ResultFilePath ?? Properties.Resources.Arquivo),
                Caminho = download.ResultFilePath,
                Url = download.Uri,
                Status = Properties.Resources.Msg_Inicializando + "...",
                Data = DateTime.Now.ToString("dd/MM HH:mm"),
                IsFinished = false,
                WasInterrupted = false
            };

            // Inserting at the front matches the order in which cards are placed at the top of the
            // panel.
            _historico.Insert(0, newItem);
            SalvarHistorico();
            AdicionarCardVisual(newItem, download);
        }

        /// <summary>
        /// Builds a 400-pixel card whose Tag is the item. With a live operation it wires pause,
        /// progress and state handlers. Without one, the item's stored fields decide whether the
        /// card shows as done or as retry.
        /// </summary>
        private void AdicionarCardVisual(NativeItem item, CoreWebView2DownloadOperation downloadVivo)
        {
            int cardWidth = 400;

            Panel card = new Panel
            {
                Width = cardWidth,
                Height = 90,
                Margin = new Padding(15, 5, 0, 5),
                BackColor = ColorTranslator.FromHtml("#252A40"),
                Tag = item
            };

            
            // The menu handlers capture item and card, so each action works on its own entry.
            ContextMenuStrip menu = new ContextMenuStrip();

            menu.Items.Add(Properties.Resources.Msg_Copiar_Link, null, (s, e) => {
                if (!string.IsNullOrEmpty(item.Url)) Clipboard.SetText(item.Url);
            });

            menu.Items.Add(Properties.Resources.Msg_AbrirPasta, null, (s, e) => {
                if (File.Exists(item.Caminho))
                    System.Diagnostics.Process.Start("explorer.exe", $"/select,\"{item.Caminho}\"");
            });

            // Cancels a running download before dropping the entry from the list and the panel,
            // then saves the change.
            menu.Items.Add(Properties.Resources.Msg_RemoverHistorico, null, (s, e) => {
                if (downloadVivo != null && downloadVivo.State == CoreWebView2DownloadState.InProgress)
                {
                    downloadVivo.Cancel();
                }

                _historico.Remove(item);
                panelLista.Controls.Remove(card);
                card.Dispose();
                SalvarHistorico();
            });

            
            card.ContextMenuStrip = menu;

            Label lblNome = new Label
            {
                Text = item.Nome,
                Location = new Point(10, 10),
                Size = new Size(cardWidth - 90, 20),
                AutoEllipsis = true,
                Font = new Font("Segoe UI", 9, FontStyle.Bold),
                ForeColor = Color.White
            };

            ProgressBar pb = new ProgressBar
            {
                Location = new Point(10, 35),
                Size = new Size(cardWidth - 20, 5),
                Style = ProgressBarStyle.Continuous
            };

            Label lblStatus = new Label
            {
                Text = item.Status,
                Location = new Point(10, 50),
                AutoSize = true,
                Font = new Font("Segoe UI", 8),
                ForeColor = Color.LightGray
            };

            Label lblTamanho = new Label
            {
                Text = item.TamanhoTotal ?? "--",
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleRight,
                Location = new Point(cardWidth - 120, 50),
                Size = new Size(110, 15),
                Font = new Font("Segoe UI", 8),
                ForeColor = Color.Gray
            };

            
            Button btnMainAction = new Button
            {
                Size = new Size(30, 30),
                Location = new Point(cardWidth - 40, 5),
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand,
                Font = new Font("Segoe UI", 10)
            };
            btnMainAction.FlatAppearance.BorderSize = 0;

            Button btnPauseResume = new Button
            {
                Text = "⏸",
                Size = new Size(30, 30),
                Location = new Point(cardWidth - 75, 5),
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.Orange,
                Cursor = Cursors.Hand,
                Font = new Font("Segoe UI", 12),
                Visible = false
            };
            btnPauseResume.FlatAppearance.BorderSize = 0;

            
            // A live operation starts as a cancellable card with pause visible. Restored entries
            // become an open-folder card or a retry card.
            if (downloadVivo != null)
            {
                btnMainAction.Text = "✕";
                btnMainAction.ForeColor = Color.Red;
                btnPauseResume.Visible = true;
                pb.Value = 0;
            }
            else
            {
                // A restored entry counts as done only if it is finished, was not interrupted, and
                // its Status equals the current Msg_Concluido resource text. Everything else shows
                // as interrupted.
                if (item.IsFinished && !item.WasInterrupted && item.Status == (Properties.Resources.Msg_Concluido ?? ""))
                {
                    btnMainAction.Text = "📂";
                    btnMainAction.ForeColor = Color.White;
                    pb.Value = 100;
                    lblStatus.ForeColor = Color.LightGreen;
                }
                else
                {
                    btnMainAction.Text = "↻";
                    btnMainAction.ForeColor = Color.Cyan;
                    lblStatus.Text = Properties.Resources.Msg_Interrompido ?? "";
                    lblStatus.ForeColor = Color.Orange;
                    pb.Value = 0;
                }
            }

            // The handler branches on the button's current glyph. StateChanged rewrites that
            // glyph, so one button serves as cancel, open-folder and retry.
            btnMainAction.Click += (s, e) => {
                string state = btnMainAction.Text;

                if (state == "✕")
                {
                    if (downloadVivo != null)
                    {
                        // Errors from Cancel are ignored. Any resulting state change comes back
                        // through StateChanged.
                        try { downloadVivo.Cancel(); } catch { }
                    }
                }
                else if (state == "📂")
                {
                    if (File.Exists(item.Caminho))
                        System.Diagnostics.Process.Start("explorer.exe", $"/select,\"{item.Caminho}\"");
                    else
                        MessageBox.Show(Properties.Resources.Msg_Arquivo_movido_ou_excluído);
                }
                else if (state == "↻")
                {
                    // Removes the old card and entry and saves before requesting the URL again, so
                    // the stale entry does not stay next to the new attempt.
                    if (!string.IsNullOrEmpty(item.Url))
                    {
                        panelLista.Controls.Remove(card);
                        _historico.Remove(item);
                        card.Dispose();
                        SalvarHistorico();

                        // If a browser form is open, the URL goes out through OnRequestDownload.
                        // Otherwise a new FrmNavegadorWeb is created invisible, with zero opacity
                        // and no taskbar button, to fetch it.
                        var navegadorAberto = Application.OpenForms.OfType<FrmNavegadorWeb>().FirstOrDefault();
                        if (navegadorAberto != null)
                        {
                            OnRequestDownload?.Invoke(item.Url);
                            navegadorAberto.BringToFront();
                        }
                        else
                        {
                            var navFinal = new FrmNavegadorWeb(item.Url, "Download-nativo-reset") { ModoBackground = true, Opacity = 0, ShowInTaskbar = false };
                            navFinal.Show();
                        }
                    }
                }
            };

            if (downloadVivo != null)
            {
                // Pauses when the download is running and resumes when it is interrupted. Any
                // other state does nothing, and exceptions are swallowed.
                btnPauseResume.Click += (s, e) => {
                    try
                    {
                        if (downloadVivo.State == CoreWebView2DownloadState.InProgress)
                            downloadVivo.Pause();
                        else if (downloadVivo.State == CoreWebView2DownloadState.Interrupted)
                            downloadVivo.Resume();
                    }
                    catch { }
                };

                downloadVivo.BytesReceivedChanged += (s, e) => {
                    // Skips the update once the form is disposed or has no window handle, because
                    // Invoke needs a live handle.
                    if (this.IsDisposed || !this.IsHandleCreated) return;
                    this.Invoke(new MethodInvoker(() =>
                    {
                        // An unknown total becomes 0, which selects the marquee branch below.
                        long total = (long)(downloadVivo.TotalBytesToReceive ?? 0);
                        long recebido = downloadVivo.BytesReceived;
                        string strTamanho = $"{FormatSize(recebido)} / {FormatSize(total)}";

                        item.TamanhoTotal = strTamanho;
                        lblTamanho.Text = strTamanho;

                        if (total > 0)
                        {
                            // For example, 52,428,800 bytes received of 104,857,600 gives 50, and
                            // the size label reads "50 MB / 100 MB". Math.Min keeps the bar at
                            // most 100, but the status text shows the raw figure.
                            int porcentagem = (int)((recebido * 100) / total);
                            pb.Value = Math.Min(porcentagem, 100);
                            pb.Style = ProgressBarStyle.Continuous;
                            lblStatus.Text = $"{porcentagem}% - {Properties.Resources.Msg_Baixando}...";
                        }
                        else
                        {
                            pb.Style = ProgressBarStyle.Marquee;
                            lblStatus.Text = Properties.Resources.Msg_Baixando + "...";
                        }
                    }));
                };

                downloadVivo.StateChanged += (s, e) => {
                    if (this.IsDisposed || !this.IsHandleCreated) return;

                    this.Invoke(new MethodInvoker(() =>
                    {
                        var estado = downloadVivo.State;

                        if (estado == CoreWebView2DownloadState.InProgress)
                        {
                            btnPauseResume.Visible = true;
                            btnPauseResume.Text = "⏸";
                            lblStatus.ForeColor = Color.White;
                        }
                        else if (estado == CoreWebView2DownloadState.Interrupted)
                        {
                            // A resumable interruption is treated as a pause. A non-resumable one
                            // marks the item as a finished failure, switches the card to retry,
                            // decrements the counter and saves.
                            if (downloadVivo.CanResume)
                            {
                                btnPauseResume.Visible = true;
                                btnPauseResume.Text = "▶";
                                lblStatus.Text = Properties.Resources.Msg_Pausado; 
                                lblStatus.ForeColor = Color.Yellow;
                                
                            }
                            else
                            {
                                btnPauseResume.Visible = false;
                                btnMainAction.Text = "↻";
                                btnMainAction.ForeColor = Color.Cyan;
                                lblStatus.Text = Properties.Resources.Msg_Falha_Cancelado;
                                lblStatus.ForeColor = Color.Red;

                                item.Status = Properties.Resources.Msg_Falha;
                                item.IsFinished = true;
                                item.WasInterrupted = true;
                                _downloadsAtivos--;
                                SalvarHistorico();
                            }
                        }
                        else if (estado == CoreWebView2DownloadState.Completed)
                        {
                            pb.Value = 100;
                            pb.Style = ProgressBarStyle.Continuous;
                            lblStatus.Text = Properties.Resources.Msg_Concluido;
                            lblStatus.ForeColor = Color.LightGreen;

                            item.Status = Properties.Resources.Msg_Concluido;

                            btnPauseResume.Visible = false;
                            btnMainAction.Text = "📂";
                            btnMainAction.ForeColor = Color.White;
                            btnMainAction.Enabled = true;

                            item.IsFinished = true;
                            item.WasInterrupted = false;
                            // Uses TotalBytesToReceive when it is known, otherwise the bytes
                            // actually received.
                            item.TamanhoTotal = FormatSize((long?)downloadVivo.TotalBytesToReceive ?? downloadVivo.BytesReceived);
                            _downloadsAtivos--;
                            SalvarHistorico();
                        }
                    }));
                };
            }

            card.Controls.Add(lblNome);
            card.Controls.Add(lblStatus);
            card.Controls.Add(lblTamanho);
            card.Controls.Add(pb);
            card.Controls.Add(btnMainAction);
            card.Controls.Add(btnPauseResume);

            panelLista.Controls.Add(card);
            // Moving the card to index 0 puts it at the top. Restored items are therefore added
            // oldest first, so the newest one ends up on top.
            panelLista.Controls.SetChildIndex(card, 0);
        }

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or the unit reaches TB. For example, 1536
        /// becomes 1.5, shown as "1.5 KB", and 500 stays "500 B" because the 0.## format drops
        /// trailing zeros.
        /// </summary>
        private string FormatSize(long bytes)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            double len = bytes;
            int order = 0;
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / 1024;
            }
            return $"{len:0.##} {sizes[order]}";
        }

        /// <summary>
        /// Releases components when it is non-null, then lets Form dispose the controls it owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets default size and title and creates components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Text = "FrmGerenciadorNativo";
        }
    }

    /// <summary>
    /// The record stored in the history file and in each card's Tag. IsFinished, WasInterrupted and
    /// Status together decide how a restored card is shown.
    /// </summary>
    public class NativeItem
    {
        public string Nome { get; set; }
        public string Caminho { get; set; }
        public string Url { get; set; }
        public string Status { get; set; }
        public string TamanhoTotal { get; set; }
        public bool IsFinished { get; set; }
        public string Data { get; set; }
        public bool WasInterrupted { get; set; }
        /// <summary>
        /// Gets a fresh GUID at construction. When an entry is loaded from JSON that contains an
        /// Id, the stored value replaces it.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString();
    }
}
