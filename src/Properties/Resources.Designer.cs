namespace MelteTec.Properties
{

    /// <summary>
    ///   Uma classe de recurso de tipo de alta concentração, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um Nome de Membro, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache utilizada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelteTec.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam esta classe de recurso de tipo de alta concentração.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }


        internal static System.Drawing.Bitmap abrir_pasta
        {
            get
            {
                object obj = ResourceManager.GetObject("abrir-pasta", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string AdBlockBody
        {
            get
            {
                return ResourceManager.GetString("AdBlockBody", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap add_link_24
        {
            get
            {
                object obj = ResourceManager.GetObject("add-link-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap ajax_loader
        {
            get
            {
                object obj = ResourceManager.GetObject("ajax-loader", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap ajax_loader_2
        {
            get
            {
                object obj = ResourceManager.GetObject("ajax-loader-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap ajax_loader_barra
        {
            get
            {
                object obj = ResourceManager.GetObject("ajax-loader-barra", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap ajax_loader_laranja
        {
            get
            {
                object obj = ResourceManager.GetObject("ajax-loader-laranja", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap ajax_loader_transparente
        {
            get
            {
                object obj = ResourceManager.GetObject("ajax-loader-transparente", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap android_24
        {
            get
            {
                object obj = ResourceManager.GetObject("android-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap android_24_blue
        {
            get
            {
                object obj = ResourceManager.GetObject("android-24_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap android_3_24
        {
            get
            {
                object obj = ResourceManager.GetObject("android-3-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string Arquivo
        {
            get
            {
                return ResourceManager.GetString("Arquivo", resourceCulture);
            }
        }

        internal static string ArquivoDelete
        {
            get
            {
                return ResourceManager.GetString("ArquivoDelete", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap arrow_01_32
        {
            get
            {
                object obj = ResourceManager.GetObject("arrow-01-32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap arrow_154_16
        {
            get
            {
                object obj = ResourceManager.GetObject("arrow-154-16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap arrow_163_24
        {
            get
            {
                object obj = ResourceManager.GetObject("arrow-163-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap arrow_163_24_top
        {
            get
            {
                object obj = ResourceManager.GetObject("arrow-163-24-top", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap arrow_163_32
        {
            get
            {
                object obj = ResourceManager.GetObject("arrow-163-32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap arrow_211_24
        {
            get
            {
                object obj = ResourceManager.GetObject("arrow-211-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap arrow_211_32
        {
            get
            {
                object obj = ResourceManager.GetObject("arrow-211-32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap arrow_216_16
        {
            get
            {
                object obj = ResourceManager.GetObject("arrow-216-16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap arrow_226_24
        {
            get
            {
                object obj = ResourceManager.GetObject("arrow-226-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap arrow_226_24_top
        {
            get
            {
                object obj = ResourceManager.GetObject("arrow-226-24-top", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap available_updates_24
        {
            get
            {
                object obj = ResourceManager.GetObject("available-updates-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string Aviso
        {
            get
            {
                return ResourceManager.GetString("Aviso", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap background
        {
            get
            {
                object obj = ResourceManager.GetObject("background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string Btn_Cancelar
        {
            get
            {
                return ResourceManager.GetString("Btn_Cancelar", resourceCulture);
            }
        }
        internal static string Msg_Colar
        {
            get
            {
                return ResourceManager.GetString("Msg_Colar", resourceCulture);
            }
        }


        internal static string Button_BaixarNovamente
        {
            get
            {
                return ResourceManager.GetString("Button_BaixarNovamente", resourceCulture);
            }
        }

        internal static string Button_Pausa
        {
            get
            {
                return ResourceManager.GetString("Button_Pausa", resourceCulture);
            }
        }


        internal static string Button_Retomar
        {
            get
            {
                return ResourceManager.GetString("Button_Retomar", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap buy_24
        {
            get
            {
                object obj = ResourceManager.GetObject("buy-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string CacheEmpty
        {
            get
            {
                return ResourceManager.GetString("CacheEmpty", resourceCulture);
            }
        }


        internal static string CacheSamsung
        {
            get
            {
                return ResourceManager.GetString("CacheSamsung", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap calendar
        {
            get
            {
                object obj = ResourceManager.GetObject("calendar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap cancel_24
        {
            get
            {
                object obj = ResourceManager.GetObject("cancel-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap chart_diagram
        {
            get
            {
                object obj = ResourceManager.GetObject("chart-diagram", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap chart_diagram1
        {
            get
            {
                object obj = ResourceManager.GetObject("chart-diagram1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap chrome_24
        {
            get
            {
                object obj = ResourceManager.GetObject("chrome-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap Clear_37294
        {
            get
            {
                object obj = ResourceManager.GetObject("Clear_37294", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap close_window_24
        {
            get
            {
                object obj = ResourceManager.GetObject("close-window-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap cloud_download_24
        {
            get
            {
                object obj = ResourceManager.GetObject("cloud-download-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap cloud_download_24_blue
        {
            get
            {
                object obj = ResourceManager.GetObject("cloud-download-24_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap cloud_download_24_laranja
        {
            get
            {
                object obj = ResourceManager.GetObject("cloud-download-24-laranja", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap Conact
        {
            get
            {
                object obj = ResourceManager.GetObject("Conact", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap configuracao__1_
        {
            get
            {
                object obj = ResourceManager.GetObject("configuracao (1)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string ConfirmarLimpezaBody
        {
            get
            {
                return ResourceManager.GetString("ConfirmarLimpezaBody", resourceCulture);
            }
        }

        internal static string ConfirmarLimpezaTitle
        {
            get
            {
                return ResourceManager.GetString("ConfirmarLimpezaTitle", resourceCulture);
            }
        }


        internal static string Confirmation
        {
            get
            {
                return ResourceManager.GetString("Confirmation", resourceCulture);
            }
        }


        internal static string ConfirmReset
        {
            get
            {
                return ResourceManager.GetString("ConfirmReset", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap copy_24
        {
            get
            {
                object obj = ResourceManager.GetObject("copy-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap copy_link_24
        {
            get
            {
                object obj = ResourceManager.GetObject("copy-link-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap delete_24
        {
            get
            {
                object obj = ResourceManager.GetObject("delete-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap diagram
        {
            get
            {
                object obj = ResourceManager.GetObject("diagram", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap downloading_updates_24
        {
            get
            {
                object obj = ResourceManager.GetObject("downloading-updates-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap downloads
        {
            get
            {
                object obj = ResourceManager.GetObject("downloads", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap downloads_16
        {
            get
            {
                object obj = ResourceManager.GetObject("downloads-16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string Erro
        {
            get
            {
                return ResourceManager.GetString("Erro", resourceCulture);
            }
        }


        internal static string ErroLerApi
        {
            get
            {
                return ResourceManager.GetString("ErroLerApi", resourceCulture);
            }
        }


        internal static string ErroLimparCache
        {
            get
            {
                return ResourceManager.GetString("ErroLimparCache", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap extensions_16
        {
            get
            {
                object obj = ResourceManager.GetObject("extensions-16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap external_link_2_24
        {
            get
            {
                object obj = ResourceManager.GetObject("external-link-2-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap file_3_24
        {
            get
            {
                object obj = ResourceManager.GetObject("file-3-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap folder_3_24
        {
            get
            {
                object obj = ResourceManager.GetObject("folder-3-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap hash__1_
        {
            get
            {
                object obj = ResourceManager.GetObject("hash (1)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap home
        {
            get
            {
                object obj = ResourceManager.GetObject("home", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap home_7_24_la
        {
            get
            {
                object obj = ResourceManager.GetObject("home-7-24-la", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap key_24
        {
            get
            {
                object obj = ResourceManager.GetObject("key-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string label_Arquivo
        {
            get
            {
                return ResourceManager.GetString("label_Arquivo", resourceCulture);
            }
        }


        internal static string Label_AvisoFalhaRecuperarChave
        {
            get
            {
                return ResourceManager.GetString("Label_AvisoFalhaRecuperarChave", resourceCulture);
            }
        }


        internal static string Label_Baixando
        {
            get
            {
                return ResourceManager.GetString("Label_Baixando", resourceCulture);
            }
        }


        internal static string Label_BaixandoMotorYouTube
        {
            get
            {
                return ResourceManager.GetString("Label_BaixandoMotorYouTube", resourceCulture);
            }
        }


        internal static string Label_BytesRecebidos
        {
            get
            {
                return ResourceManager.GetString("Label_BytesRecebidos", resourceCulture);
            }
        }


        internal static string Label_CheckCRC32
        {
            get
            {
                return ResourceManager.GetString("Label_CheckCRC32", resourceCulture);
            }
        }


        internal static string label_CheckCRC32Concluido
        {
            get
            {
                return ResourceManager.GetString("label_CheckCRC32Concluido", resourceCulture);
            }
        }


        internal static string Label_Decrypting
        {
            get
            {
                return ResourceManager.GetString("Label_Decrypting", resourceCulture);
            }
        }


        internal static string Label_DescriptografiaConcluido
        {
            get
            {
                return ResourceManager.GetString("Label_DescriptografiaConcluido", resourceCulture);
            }
        }


        internal static string Label_EspacoOculpado
        {
            get
            {
                return ResourceManager.GetString("Label_EspacoOculpado", resourceCulture);
            }
        }


        internal static string Label_InstalandoComponentes
        {
            get
            {
                return ResourceManager.GetString("Label_InstalandoComponentes", resourceCulture);
            }
        }


        internal static string Label_InterrompendoDownloadSeguraca
        {
            get
            {
                return ResourceManager.GetString("Label_InterrompendoDownloadSeguraca", resourceCulture);
            }
        }


        internal static string Label_Progresso
        {
            get
            {
                return ResourceManager.GetString("Label_Progresso", resourceCulture);
            }
        }


        internal static string Label_Tamanho
        {
            get
            {
                return ResourceManager.GetString("Label_Tamanho", resourceCulture);
            }
        }


        internal static string Label_Tempo
        {
            get
            {
                return ResourceManager.GetString("Label_Tempo", resourceCulture);
            }
        }


        internal static string Label_ThreadsAtivas
        {
            get
            {
                return ResourceManager.GetString("Label_ThreadsAtivas", resourceCulture);
            }
        }


        internal static string Label_Ultimo
        {
            get
            {
                return ResourceManager.GetString("Label_Ultimo", resourceCulture);
            }
        }


        internal static string Label_Velocidade
        {
            get
            {
                return ResourceManager.GetString("Label_Velocidade", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap lg_2_24
        {
            get
            {
                object obj = ResourceManager.GetObject("lg-2-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap lg_2_24_blue
        {
            get
            {
                object obj = ResourceManager.GetObject("lg-2-24_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap lg_2_32
        {
            get
            {
                object obj = ResourceManager.GetObject("lg-2-32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string LimpezaInteligenteBody
        {
            get
            {
                return ResourceManager.GetString("LimpezaInteligenteBody", resourceCulture);
            }
        }


        internal static string LimpezaInteligenteTitle
        {
            get
            {
                return ResourceManager.GetString("LimpezaInteligenteTitle", resourceCulture);
            }
        }


        internal static System.Drawing.Icon logo_kf_drive
        {
            get
            {
                object obj = ResourceManager.GetObject("logo_kf_drive", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }


        internal static System.Drawing.Icon logo_zalritia_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("logo_zalritia_16x16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }


        internal static System.Drawing.Bitmap logo_marca
        {
            get
            {
                object obj = ResourceManager.GetObject("logo-marca", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string Menu_Context_AbrirEmNovaJanela
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_AbrirEmNovaJanela", resourceCulture);
            }
        }


        internal static string Menu_Context_AbrirNovaJanela
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_AbrirNovaJanela", resourceCulture);
            }
        }


        internal static string Menu_Context_AtivarSom
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_AtivarSom", resourceCulture);
            }
        }


        internal static string Menu_Context_Avancar
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_Avancar", resourceCulture);
            }
        }


        internal static string Menu_Context_BaixarComMelteTec
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_BaixarComMelteTec", resourceCulture);
            }
        }


        internal static string Menu_Context_BaixarNativo
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_BaixarNativo", resourceCulture);
            }
        }


        internal static string Menu_Context_CopiarLink
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_CopiarLink", resourceCulture);
            }
        }


        internal static string Menu_Context_CopiarURLAtual
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_CopiarURLAtual", resourceCulture);
            }
        }


        internal static string Menu_Context_GerenciadorTarefas
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_GerenciadorTarefas", resourceCulture);
            }
        }


        internal static string Menu_Context_LimparDados
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_LimparDados", resourceCulture);
            }
        }


        internal static string Menu_Context_PaginaInicial
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_PaginaInicial", resourceCulture);
            }
        }


        internal static string Menu_Context_RestaurarPainel
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_RestaurarPainel", resourceCulture);
            }
        }


        internal static string Menu_Context_SilenciarAba
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_SilenciarAba", resourceCulture);
            }
        }


        internal static string Menu_Context_Voltar
        {
            get
            {
                return ResourceManager.GetString("Menu_Context_Voltar", resourceCulture);
            }
        }


        internal static string MessageClose
        {
            get
            {
                return ResourceManager.GetString("MessageClose", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap money_bag
        {
            get
            {
                object obj = ResourceManager.GetObject("money-bag", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string Msg_A_acao_foi_bloqueada_para_proteger_seu_computador
        {
            get
            {
                return ResourceManager.GetString("Msg_A_acao_foi_bloqueada_para_proteger_seu_computador", resourceCulture);
            }
        }


        internal static string Msg_A_fila_foi_cancelada_pelo_usuário
        {
            get
            {
                return ResourceManager.GetString("Msg_A_fila_foi_cancelada_pelo_usuário", resourceCulture);
            }
        }


        internal static string Msg_A_instalacao_falhou_ou_foi_cancelada
        {
            get
            {
                return ResourceManager.GetString("Msg_A_instalacao_falhou_ou_foi_cancelada", resourceCulture);
            }
        }


        internal static string Msg_AbrirPasta
        {
            get
            {
                return ResourceManager.GetString("Msg_AbrirPasta", resourceCulture);
            }
        }


        internal static string Msg_Aguardando
        {
            get
            {
                return ResourceManager.GetString("Msg_Aguardando", resourceCulture);
            }
        }


        internal static string Msg_AguardandoLoginUsuário
        {
            get
            {
                return ResourceManager.GetString("Msg_AguardandoLoginUsuário", resourceCulture);
            }
        }


        internal static string Msg_AguardandoTermino
        {
            get
            {
                return ResourceManager.GetString("Msg_AguardandoTermino", resourceCulture);
            }
        }


        internal static string Msg_AltaQualidade
        {
            get
            {
                return ResourceManager.GetString("Msg_AltaQualidade", resourceCulture);
            }
        }


        internal static string Msg_AltaQualidadeSemAudioOriginal
        {
            get
            {
                return ResourceManager.GetString("Msg_AltaQualidadeSemAudioOriginal", resourceCulture);
            }
        }


        internal static string Msg_alterar_idioma
        {
            get
            {
                return ResourceManager.GetString("Msg_alterar_idioma", resourceCulture);
            }
        }


        internal static string Msg_Analisando
        {
            get
            {
                return ResourceManager.GetString("Msg_Analisando", resourceCulture);
            }
        }


        internal static string Msg_AquivoConfiguracaoCorrompido
        {
            get
            {
                return ResourceManager.GetString("Msg_AquivoConfiguracaoCorrompido", resourceCulture);
            }
        }


        internal static string Msg_Arquivo_movido_ou_excluído
        {
            get
            {
                return ResourceManager.GetString("Msg_Arquivo_movido_ou_excluído", resourceCulture);
            }
        }


        internal static string Msg_ArquivoBaixado
        {
            get
            {
                return ResourceManager.GetString("Msg_ArquivoBaixado", resourceCulture);
            }
        }


        internal static string Msg_ArquivoNaoEncontrado
        {
            get
            {
                return ResourceManager.GetString("Msg_ArquivoNaoEncontrado", resourceCulture);
            }
        }


        internal static string Msg_ArquivoNoEncontrado
        {
            get
            {
                return ResourceManager.GetString("Msg_ArquivoNoEncontrado", resourceCulture);
            }
        }


        internal static string Msg_ARQUIVOS_DIFERENTES
        {
            get
            {
                return ResourceManager.GetString("Msg_ARQUIVOS_DIFERENTES", resourceCulture);
            }
        }


        internal static string Msg_ARQUIVOS_IDENTICOS
        {
            get
            {
                return ResourceManager.GetString("Msg_ARQUIVOS_IDENTICOS", resourceCulture);
            }
        }


        internal static string Msg_ArquivosMidia
        {
            get
            {
                return ResourceManager.GetString("Msg_ArquivosMidia", resourceCulture);
            }
        }


        internal static string Msg_ArquivosTemporarioLimpo
        {
            get
            {
                return ResourceManager.GetString("Msg_ArquivosTemporarioLimpo", resourceCulture);
            }
        }


        internal static string Msg_Arrastar
        {
            get
            {
                return ResourceManager.GetString("Msg_Arrastar", resourceCulture);
            }
        }


        internal static string Msg_Associate_Files
        {
            get
            {
                return ResourceManager.GetString("Msg_Associate_Files", resourceCulture);
            }
        }


        internal static string Msg_AtualizacaoComponente
        {
            get
            {
                return ResourceManager.GetString("Msg_AtualizacaoComponente", resourceCulture);
            }
        }


        internal static string Msg_AtualizandoSession
        {
            get
            {
                return ResourceManager.GetString("Msg_AtualizandoSession", resourceCulture);
            }
        }


        internal static string Msg_AUDIO
        {
            get
            {
                return ResourceManager.GetString("Msg_AUDIO", resourceCulture);
            }
        }


        internal static string Msg_Audio_
        {
            get
            {
                return ResourceManager.GetString("Msg_Audio_", resourceCulture);
            }
        }


        internal static string Msg_AudioApenas
        {
            get
            {
                return ResourceManager.GetString("Msg_AudioApenas", resourceCulture);
            }
        }


        internal static string Msg_AudioPadraoCompativel
        {
            get
            {
                return ResourceManager.GetString("Msg_AudioPadraoCompativel", resourceCulture);
            }
        }


        internal static string Msg_AUTHENTICATING
        {
            get
            {
                return ResourceManager.GetString("Msg_AUTHENTICATING", resourceCulture);
            }
        }


        internal static string Msg_AvisoBackupConfiguracaoRestaurado
        {
            get
            {
                return ResourceManager.GetString("Msg_AvisoBackupConfiguracaoRestaurado", resourceCulture);
            }
        }


        internal static string Msg_Baixando
        {
            get
            {
                return ResourceManager.GetString("Msg_Baixando", resourceCulture);
            }
        }


        internal static string Msg_BaixandoAtualmente
        {
            get
            {
                return ResourceManager.GetString("Msg_BaixandoAtualmente", resourceCulture);
            }
        }


        internal static string Msg_BaixandoMotorConversaoFFmpeg
        {
            get
            {
                return ResourceManager.GetString("Msg_BaixandoMotorConversaoFFmpeg", resourceCulture);
            }
        }


        internal static string Msg_BaixaQualidadeLeve
        {
            get
            {
                return ResourceManager.GetString("Msg_BaixaQualidadeLeve", resourceCulture);
            }
        }


        internal static string Msg_BAIXARAGORA
        {
            get
            {
                return ResourceManager.GetString("Msg_BAIXARAGORA", resourceCulture);
            }
        }


        internal static string Msg_BaixarComKF_Nativo
        {
            get
            {
                return ResourceManager.GetString("Msg_BaixarComKF_Nativo", resourceCulture);
            }
        }


        internal static string Msg_BaixarViaWeb
        {
            get
            {
                return ResourceManager.GetString("Msg_BaixarViaWeb", resourceCulture);
            }
        }


        internal static string Msg_BaixarVideoDetectado
        {
            get
            {
                return ResourceManager.GetString("Msg_BaixarVideoDetectado", resourceCulture);
            }
        }


        internal static string Msg_BLOQUEIO_SEGURANCA
        {
            get
            {
                return ResourceManager.GetString("Msg_BLOQUEIO_SEGURANCA", resourceCulture);
            }
        }


        internal static string Msg_Bom
        {
            get
            {
                return ResourceManager.GetString("Msg_Bom", resourceCulture);
            }
        }


        internal static string Msg_Buscar
        {
            get
            {
                return ResourceManager.GetString("Msg_Buscar", resourceCulture);
            }
        }


        internal static string Msg_CalculandoHashes
        {
            get
            {
                return ResourceManager.GetString("Msg_CalculandoHashes", resourceCulture);
            }
        }


        internal static string Msg_Cancelado
        {
            get
            {
                return ResourceManager.GetString("Msg_Cancelado", resourceCulture);
            }
        }


        internal static string Msg_Cancelar
        {
            get
            {
                return ResourceManager.GetString("Msg_Cancelar", resourceCulture);
            }
        }


        internal static string Msg_CANCELARFILA
        {
            get
            {
                return ResourceManager.GetString("Msg_CANCELARFILA", resourceCulture);
            }
        }


        internal static string Msg_Carregando
        {
            get
            {
                return ResourceManager.GetString("Msg_Carregando", resourceCulture);
            }
        }


        internal static string Msg_CHECKING
        {
            get
            {
                return ResourceManager.GetString("Msg_CHECKING", resourceCulture);
            }
        }


        internal static string Msg_Checking_folder
        {
            get
            {
                return ResourceManager.GetString("Msg_Checking_folder", resourceCulture);
            }
        }


        internal static string Msg_ClickEmDownloadNovamenteParaRenovarLink
        {
            get
            {
                return ResourceManager.GetString("Msg_ClickEmDownloadNovamenteParaRenovarLink", resourceCulture);
            }
        }


        internal static string Msg_CliqueAdicionarArquivos
        {
            get
            {
                return ResourceManager.GetString("Msg_CliqueAdicionarArquivos", resourceCulture);
            }
        }


        internal static string Msg_CliqueArrasteArquivo
        {
            get
            {
                return ResourceManager.GetString("Msg_CliqueArrasteArquivo", resourceCulture);
            }
        }


        internal static string Msg_ColeHashOriginalAqui
        {
            get
            {
                return ResourceManager.GetString("Msg_ColeHashOriginalAqui", resourceCulture);
            }
        }


        internal static string Msg_ColeLinkAqui
        {
            get
            {
                return ResourceManager.GetString("Msg_ColeLinkAqui", resourceCulture);
            }
        }


        internal static string Msg_CompararComOutroArquivo
        {
            get
            {
                return ResourceManager.GetString("Msg_CompararComOutroArquivo", resourceCulture);
            }
        }


        internal static string Msg_Compativel
        {
            get
            {
                return ResourceManager.GetString("Msg_Compativel", resourceCulture);
            }
        }


        internal static string Msg_Componente_instalado_com_sucesso
        {
            get
            {
                return ResourceManager.GetString("Msg_Componente_instalado_com_sucesso", resourceCulture);
            }
        }


        internal static string Msg_ComponenteKFYouTubeEngineNecessario
        {
            get
            {
                return ResourceManager.GetString("Msg_ComponenteKFYouTubeEngineNecessario", resourceCulture);
            }
        }


        internal static string Msg_Concluido
        {
            get
            {
                return ResourceManager.GetString("Msg_Concluido", resourceCulture);
            }
        }


        internal static string Msg_ConcluidoAguardandoProximo
        {
            get
            {
                return ResourceManager.GetString("Msg_ConcluidoAguardandoProximo", resourceCulture);
            }
        }


        internal static string Msg_ConcluidosRecentemente
        {
            get
            {
                return ResourceManager.GetString("Msg_ConcluidosRecentemente", resourceCulture);
            }
        }


        internal static string Msg_Conectando
        {
            get
            {
                return ResourceManager.GetString("Msg_Conectando", resourceCulture);
            }
        }


        internal static string Msg_ConectandoYouTube
        {
            get
            {
                return ResourceManager.GetString("Msg_ConectandoYouTube", resourceCulture);
            }
        }


        internal static string Msg_CONFIRM_CODE
        {
            get
            {
                return ResourceManager.GetString("Msg_CONFIRM_CODE", resourceCulture);
            }
        }


        internal static string Msg_Confirmacao_de_download
        {
            get
            {
                return ResourceManager.GetString("Msg_Confirmacao_de_download", resourceCulture);
            }
        }


        internal static string Msg_Confirmar
        {
            get
            {
                return ResourceManager.GetString("Msg_Confirmar", resourceCulture);
            }
        }


        internal static string Msg_Confirmation
        {
            get
            {
                return ResourceManager.GetString("Msg_Confirmation", resourceCulture);
            }
        }


        internal static string Msg_Connected_automatically
        {
            get
            {
                return ResourceManager.GetString("Msg_Connected_automatically", resourceCulture);
            }
        }


        internal static string Msg_Connecting
        {
            get
            {
                return ResourceManager.GetString("Msg_Connecting", resourceCulture);
            }
        }


        internal static string Msg_Connection_error
        {
            get
            {
                return ResourceManager.GetString("Msg_Connection_error", resourceCulture);
            }
        }


        internal static string Msg_Connection_failed
        {
            get
            {
                return ResourceManager.GetString("Msg_Connection_failed", resourceCulture);
            }
        }


        internal static string Msg_ConnectionFailed
        {
            get
            {
                return ResourceManager.GetString("Msg_ConnectionFailed", resourceCulture);
            }
        }


        internal static string Msg_ConversaofinalizadaAbrirPasta
        {
            get
            {
                return ResourceManager.GetString("Msg_ConversaofinalizadaAbrirPasta", resourceCulture);
            }
        }


        internal static string Msg_Conversor_de_Midia_ffmpeg
        {
            get
            {
                return ResourceManager.GetString("Msg_Conversor_de_Midia_ffmpeg", resourceCulture);
            }
        }


        internal static string Msg_CONVERTERFILA
        {
            get
            {
                return ResourceManager.GetString("Msg_CONVERTERFILA", resourceCulture);
            }
        }


        internal static string Msg_CookiesDetectadosRetomando
        {
            get
            {
                return ResourceManager.GetString("Msg_CookiesDetectadosRetomando", resourceCulture);
            }
        }


        internal static string Msg_Copiar_Link
        {
            get
            {
                return ResourceManager.GetString("Msg_Copiar_Link", resourceCulture);
            }
        }


        internal static string Msg_CopiarLinkdeDownload
        {
            get
            {
                return ResourceManager.GetString("Msg_CopiarLinkdeDownload", resourceCulture);
            }
        }


        internal static string Msg_CopiarTodosLinks
        {
            get
            {
                return ResourceManager.GetString("Msg_CopiarTodosLinks", resourceCulture);
            }
        }


        internal static string Msg_Creating_folder
        {
            get
            {
                return ResourceManager.GetString("Msg_Creating_folder", resourceCulture);
            }
        }


        internal static string Msg_Decorrido
        {
            get
            {
                return ResourceManager.GetString("Msg_Decorrido", resourceCulture);
            }
        }


        internal static string Msg_DecryptFileNotFound
        {
            get
            {
                return ResourceManager.GetString("Msg_DecryptFileNotFound", resourceCulture);
            }
        }


        internal static string Msg_Desconhecido
        {
            get
            {
                return ResourceManager.GetString("Msg_Desconhecido", resourceCulture);
            }
        }


        internal static string Msg_Deseja_continuar_com_download
        {
            get
            {
                return ResourceManager.GetString("Msg_Deseja_continuar_com_download", resourceCulture);
            }
        }


        internal static string Msg_Deseja_ir_para_pagina_download_qBittorrent
        {
            get
            {
                return ResourceManager.GetString("Msg_Deseja_ir_para_pagina_download_qBittorrent", resourceCulture);
            }
        }


        internal static string Msg_DesejaRealmentePararConversao
        {
            get
            {
                return ResourceManager.GetString("Msg_DesejaRealmentePararConversao", resourceCulture);
            }
        }


        internal static string Msg_DesejaRealmentePararFila
        {
            get
            {
                return ResourceManager.GetString("Msg_DesejaRealmentePararFila", resourceCulture);
            }
        }


        internal static string Msg_DetectadoBloqueioTentandoCookies
        {
            get
            {
                return ResourceManager.GetString("Msg_DetectadoBloqueioTentandoCookies", resourceCulture);
            }
        }


        internal static string Msg_DirectoryNotFound
        {
            get
            {
                return ResourceManager.GetString("Msg_DirectoryNotFound", resourceCulture);
            }
        }


        internal static string Msg_DiretorioNoExiste
        {
            get
            {
                return ResourceManager.GetString("Msg_DiretorioNoExiste", resourceCulture);
            }
        }


        internal static string Msg_Disk_Error
        {
            get
            {
                return ResourceManager.GetString("Msg_Disk_Error", resourceCulture);
            }
        }


        internal static string Msg_Do_you_wish_to_continue
        {
            get
            {
                return ResourceManager.GetString("Msg_Do_you_wish_to_continue", resourceCulture);
            }
        }


        internal static string Msg_Downloading
        {
            get
            {
                return ResourceManager.GetString("Msg_Downloading", resourceCulture);
            }
        }


        internal static string Msg_Downloading_Video_Components
        {
            get
            {
                return ResourceManager.GetString("Msg_Downloading_Video_Components", resourceCulture);
            }
        }


        internal static string Msg_DownloadsAndamento
        {
            get
            {
                return ResourceManager.GetString("Msg_DownloadsAndamento", resourceCulture);
            }
        }


        internal static string Msg_DownloadsNativos
        {
            get
            {
                return ResourceManager.GetString("Msg_DownloadsNativos", resourceCulture);
            }
        }


        internal static string Msg_Enter_the_6_digits_of_the_code
        {
            get
            {
                return ResourceManager.GetString("Msg_Enter_the_6_digits_of_the_code", resourceCulture);
            }
        }


        internal static string Msg_ENTER_THE_CODE_SENT_TO_YOUR_EMAIL
        {
            get
            {
                return ResourceManager.GetString("Msg_ENTER_THE_CODE_SENT_TO_YOUR_EMAIL", resourceCulture);
            }
        }


        internal static string Msg_ENTER_THE_DRIVE
        {
            get
            {
                return ResourceManager.GetString("Msg_ENTER_THE_DRIVE", resourceCulture);
            }
        }


        internal static string Msg_ENTER_THE_KF_DRIVE
        {
            get
            {
                return ResourceManager.GetString("Msg_ENTER_THE_KF_DRIVE", resourceCulture);
            }
        }


        internal static string Msg_Enter_your_email_and_password
        {
            get
            {
                return ResourceManager.GetString("Msg_Enter_your_email_and_password", resourceCulture);
            }
        }


        internal static string Msg_Equilibrado
        {
            get
            {
                return ResourceManager.GetString("Msg_Equilibrado", resourceCulture);
            }
        }


        internal static string Msg_ErrConectar
        {
            get
            {
                return ResourceManager.GetString("Msg_ErrConectar", resourceCulture);
            }
        }


        internal static string Msg_Erro_ao_iniciar_view_de_inicio
        {
            get
            {
                return ResourceManager.GetString("Msg_Erro_ao_iniciar_view_de_inicio", resourceCulture);
            }
        }


        internal static string Msg_Erro_desconhecido_ao_processar_link_zalritia
        {
            get
            {
                return ResourceManager.GetString("Msg_Erro_desconhecido_ao_processar_link_zalritia", resourceCulture);
            }
        }


        internal static string Msg_ErroAoIniciar
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroAoIniciar", resourceCulture);
            }
        }


        internal static string Msg_ErroAtualização
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroAtualização", resourceCulture);
            }
        }


        internal static string Msg_ErroCalcular
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroCalcular", resourceCulture);
            }
        }


        internal static string Msg_ErroCancelado
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroCancelado", resourceCulture);
            }
        }


        internal static string Msg_ErroCapturarDadosVideo
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroCapturarDadosVideo", resourceCulture);
            }
        }


        internal static string Msg_ErroConexao
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroConexao", resourceCulture);
            }
        }


        internal static string Msg_ErroCopiar
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroCopiar", resourceCulture);
            }
        }


        internal static string Msg_ErroDesconhecido
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroDesconhecido", resourceCulture);
            }
        }


        internal static string Msg_ErroInicializacao
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroInicializacao", resourceCulture);
            }
        }


        internal static string Msg_ErroIniciarWebView2
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroIniciarWebView2", resourceCulture);
            }
        }


        internal static string Msg_ErroInstalação
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroInstalação", resourceCulture);
            }
        }


        internal static string Msg_Error_deleting_record_in_API
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_deleting_record_in_API", resourceCulture);
            }
        }


        internal static string Msg_Error_in_the_part
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_in_the_part", resourceCulture);
            }
        }


        internal static string Msg_Error_installing_the_Player
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_installing_the_Player", resourceCulture);
            }
        }


        internal static string Msg_Error_loading_drive
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_loading_drive", resourceCulture);
            }
        }


        internal static string Msg_Error_loading_Player
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_loading_Player", resourceCulture);
            }
        }


        internal static string Msg_Error_opening_URL
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_opening_URL", resourceCulture);
            }
        }


        internal static string mSG_Error_registering_associations
        {
            get
            {
                return ResourceManager.GetString("mSG_Error_registering_associations", resourceCulture);
            }
        }


        internal static string Msg_Error_restoring
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_restoring", resourceCulture);
            }
        }


        internal static string Msg_Error_retrieving_details_from_the_trash
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_retrieving_details_from_the_trash", resourceCulture);
            }
        }


        internal static string Msg_Error_retrieving_file_details
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_retrieving_file_details", resourceCulture);
            }
        }


        internal static string Msg_Error_starting_download
        {
            get
            {
                return ResourceManager.GetString("Msg_Error_starting_download", resourceCulture);
            }
        }


        internal static string Msg_ErroRenovarSession
        {
            get
            {
                return ResourceManager.GetString("Msg_ErroRenovarSession", resourceCulture);
            }
        }


        internal static string Msg_ErrorOpeningFile
        {
            get
            {
                return ResourceManager.GetString("Msg_ErrorOpeningFile", resourceCulture);
            }
        }


        internal static string Msg_ErrorOpeningLocation
        {
            get
            {
                return ResourceManager.GetString("Msg_ErrorOpeningLocation", resourceCulture);
            }
        }


        internal static string Msg_Escaneando_diretorios
        {
            get
            {
                return ResourceManager.GetString("Msg_Escaneando_diretorios", resourceCulture);
            }
        }


        internal static string Msg_Este_site_tentou_abrir_multiplas_janelas_simultaneamente_Popup_Storm
        {
            get
            {
                return ResourceManager.GetString("Msg_Este_site_tentou_abrir_multiplas_janelas_simultaneamente_Popup_Storm", resourceCulture);
            }
        }


        internal static string Msg_EsteSiteBloqueiaDownloadsDiretosAutomáticos
        {
            get
            {
                return ResourceManager.GetString("Msg_EsteSiteBloqueiaDownloadsDiretosAutomáticos", resourceCulture);
            }
        }


        internal static string Msg_ExcluirFavorito
        {
            get
            {
                return ResourceManager.GetString("Msg_ExcluirFavorito", resourceCulture);
            }
        }


        internal static string Msg_Expandir
        {
            get
            {
                return ResourceManager.GetString("Msg_Expandir", resourceCulture);
            }
        }


        internal static string Msg_Explorador_de_Arquivos
        {
            get
            {
                return ResourceManager.GetString("Msg_Explorador_de_Arquivos", resourceCulture);
            }
        }


        internal static string Msg_Extracting_components
        {
            get
            {
                return ResourceManager.GetString("Msg_Extracting_components", resourceCulture);
            }
        }


        internal static string Msg_Failed_to_authorize_Samsung
        {
            get
            {
                return ResourceManager.GetString("Msg_Failed_to_authorize_Samsung", resourceCulture);
            }
        }


        internal static string Msg_Failed_to_delete
        {
            get
            {
                return ResourceManager.GetString("Msg_Failed_to_delete", resourceCulture);
            }
        }


        internal static string Msg_Failed_to_find_groups
        {
            get
            {
                return ResourceManager.GetString("Msg_Failed_to_find_groups", resourceCulture);
            }
        }


        internal static string Msg_Failed_to_move_file
        {
            get
            {
                return ResourceManager.GetString("Msg_Failed_to_move_file", resourceCulture);
            }
        }


        internal static string Msg_Failed_to_move_folder
        {
            get
            {
                return ResourceManager.GetString("Msg_Failed_to_move_folder", resourceCulture);
            }
        }


        internal static string Msg_Failed_to_read_response_from_Samsung_API
        {
            get
            {
                return ResourceManager.GetString("Msg_Failed_to_read_response_from_Samsung_API", resourceCulture);
            }
        }


        internal static string Msg_Failed_to_rename
        {
            get
            {
                return ResourceManager.GetString("Msg_Failed_to_rename", resourceCulture);
            }
        }


        internal static string Msg_Failure_to_communicate_with_the_API
        {
            get
            {
                return ResourceManager.GetString("Msg_Failure_to_communicate_with_the_API", resourceCulture);
            }
        }


        internal static string Msg_Falha
        {
            get
            {
                return ResourceManager.GetString("Msg_Falha", resourceCulture);
            }
        }


        internal static string Msg_Falha_Cancelado
        {
            get
            {
                return ResourceManager.GetString("Msg_Falha_Cancelado", resourceCulture);
            }
        }


        internal static string Msg_FalhaIniciarFFmpeg
        {
            get
            {
                return ResourceManager.GetString("Msg_FalhaIniciarFFmpeg", resourceCulture);
            }
        }


        internal static string Msg_FalhaLerVideoPulando
        {
            get
            {
                return ResourceManager.GetString("Msg_FalhaLerVideoPulando", resourceCulture);
            }
        }


        internal static string Msg_FalhaValidaçãoArquivoFfmpeg
        {
            get
            {
                return ResourceManager.GetString("Msg_FalhaValidaçãoArquivoFfmpeg", resourceCulture);
            }
        }


        internal static string Msg_FavoritarPagina
        {
            get
            {
                return ResourceManager.GetString("Msg_FavoritarPagina", resourceCulture);
            }
        }


        internal static string Msg_Favoritos
        {
            get
            {
                return ResourceManager.GetString("Msg_Favoritos", resourceCulture);
            }
        }


        internal static string Msg_Fechar
        {
            get
            {
                return ResourceManager.GetString("Msg_Fechar", resourceCulture);
            }
        }


        internal static string Msg_ffmpegEncontradoPastaAplicativo
        {
            get
            {
                return ResourceManager.GetString("Msg_ffmpegEncontradoPastaAplicativo", resourceCulture);
            }
        }


        internal static string Msg_FilaConcluídaAbrirPasta
        {
            get
            {
                return ResourceManager.GetString("Msg_FilaConcluídaAbrirPasta", resourceCulture);
            }
        }


        internal static string Msg_FilaEstaVazia
        {
            get
            {
                return ResourceManager.GetString("Msg_FilaEstaVazia", resourceCulture);
            }
        }


        internal static string Msg_FilaFinalizada
        {
            get
            {
                return ResourceManager.GetString("Msg_FilaFinalizada", resourceCulture);
            }
        }


        internal static string Msg_filename_exceeds_255_character_limit
        {
            get
            {
                return ResourceManager.GetString("Msg_filename_exceeds_255_character_limit", resourceCulture);
            }
        }


        internal static string Msg_FileNotFound
        {
            get
            {
                return ResourceManager.GetString("Msg_FileNotFound", resourceCulture);
            }
        }


        internal static string Msg_Files_successfully_associated_Now_you_can
        {
            get
            {
                return ResourceManager.GetString("Msg_Files_successfully_associated_Now_you_can", resourceCulture);
            }
        }


        internal static string Msg_FiltrosQualidade
        {
            get
            {
                return ResourceManager.GetString("Msg_FiltrosQualidade", resourceCulture);
            }
        }


        internal static string Msg_FINALIZANDO
        {
            get
            {
                return ResourceManager.GetString("Msg_FINALIZANDO", resourceCulture);
            }
        }


        internal static string Msg_Folder_download_completed_successfully
        {
            get
            {
                return ResourceManager.GetString("Msg_Folder_download_completed_successfully", resourceCulture);
            }
        }


        internal static string Msg_folder_Maximum_14_levels
        {
            get
            {
                return ResourceManager.GetString("Msg_folder_Maximum_14_levels", resourceCulture);
            }
        }


        internal static string Msg_For_the_viewer_Please_download_to_view_it
        {
            get
            {
                return ResourceManager.GetString("Msg_For_the_viewer_Please_download_to_view_it", resourceCulture);
            }
        }


        internal static string Msg_FormatoSaida
        {
            get
            {
                return ResourceManager.GetString("Msg_FormatoSaida", resourceCulture);
            }
        }


        internal static string Msg_Gerenciador_Downloads_Browser
        {
            get
            {
                return ResourceManager.GetString("Msg_Gerenciador_Downloads_Browser", resourceCulture);
            }
        }


        internal static string Msg_Google_Search
        {
            get
            {
                return ResourceManager.GetString("Msg_Google_Search", resourceCulture);
            }
        }


        internal static string Msg_HASH_INVALIDO_NAO_ENCONTRADO
        {
            get
            {
                return ResourceManager.GetString("Msg_HASH_INVALIDO_NAO_ENCONTRADO", resourceCulture);
            }
        }


        internal static string Msg_HASHVALIDO
        {
            get
            {
                return ResourceManager.GetString("Msg_HASHVALIDO", resourceCulture);
            }
        }


        internal static string Msg_If_it_fails_close_the_app
        {
            get
            {
                return ResourceManager.GetString("Msg_If_it_fails_close_the_app", resourceCulture);
            }
        }


        internal static string Msg_InfoDiretorioInvalidas
        {
            get
            {
                return ResourceManager.GetString("Msg_InfoDiretorioInvalidas", resourceCulture);
            }
        }


        internal static string Msg_Inicializando
        {
            get
            {
                return ResourceManager.GetString("Msg_Inicializando", resourceCulture);
            }
        }


        internal static string Msg_Iniciando
        {
            get
            {
                return ResourceManager.GetString("Msg_Iniciando", resourceCulture);
            }
        }


        internal static string Msg_IniciandoDownload
        {
            get
            {
                return ResourceManager.GetString("Msg_IniciandoDownload", resourceCulture);
            }
        }


        internal static string Msg_INICIARFILA
        {
            get
            {
                return ResourceManager.GetString("Msg_INICIARFILA", resourceCulture);
            }
        }


        internal static string Msg_Inicio_Menu_navegador
        {
            get
            {
                return ResourceManager.GetString("Msg_Inicio_Menu_navegador", resourceCulture);
            }
        }


        internal static string Msg_Insufficient_space_Necessary
        {
            get
            {
                return ResourceManager.GetString("Msg_Insufficient_space_Necessary", resourceCulture);
            }
        }


        internal static string Msg_Interrompido
        {
            get
            {
                return ResourceManager.GetString("Msg_Interrompido", resourceCulture);
            }
        }


        internal static string Msg_Invalid_code
        {
            get
            {
                return ResourceManager.GetString("Msg_Invalid_code", resourceCulture);
            }
        }


        internal static string Msg_It_not_empty
        {
            get
            {
                return ResourceManager.GetString("Msg_It_not_empty", resourceCulture);
            }
        }


        internal static string Msg_Keep_connected_to_this_device
        {
            get
            {
                return ResourceManager.GetString("Msg_Keep_connected_to_this_device", resourceCulture);
            }
        }


        internal static string Msg_ZalriTia_open_video_directly_from_Windows
        {
            get
            {
                return ResourceManager.GetString("Msg_ZalriTia_open_video_directly_from_Windows", resourceCulture);
            }
        }


        internal static string Msg_ZalriTia_server_unavailable
        {
            get
            {
                return ResourceManager.GetString("Msg_ZalriTia_server_unavailable", resourceCulture);
            }
        }


        internal static string Msg_Lendo
        {
            get
            {
                return ResourceManager.GetString("Msg_Lendo", resourceCulture);
            }
        }


        internal static string Msg_LendoArquivo
        {
            get
            {
                return ResourceManager.GetString("Msg_LendoArquivo", resourceCulture);
            }
        }


        internal static string Msg_LentoMelhorCompressao
        {
            get
            {
                return ResourceManager.GetString("Msg_LentoMelhorCompressao", resourceCulture);
            }
        }


        internal static string Msg_Leve
        {
            get
            {
                return ResourceManager.GetString("Msg_Leve", resourceCulture);
            }
        }


        internal static string Msg_LimitDownload
        {
            get
            {
                return ResourceManager.GetString("Msg_LimitDownload", resourceCulture);
            }
        }


        internal static string Msg_limiteDownload
        {
            get
            {
                return ResourceManager.GetString("Msg_limiteDownload", resourceCulture);
            }
        }


        internal static string Msg_Limpar
        {
            get
            {
                return ResourceManager.GetString("Msg_Limpar", resourceCulture);
            }
        }


        internal static string Msg_Limpar_Concluidos
        {
            get
            {
                return ResourceManager.GetString("Msg_Limpar_Concluidos", resourceCulture);
            }
        }


        internal static string Msg_LimparhistoricoDownloadsConcluidos
        {
            get
            {
                return ResourceManager.GetString("Msg_LimparhistoricoDownloadsConcluidos", resourceCulture);
            }
        }


        internal static string Msg_LimparLista
        {
            get
            {
                return ResourceManager.GetString("Msg_LimparLista", resourceCulture);
            }
        }


        internal static string Msg_LimparTudo
        {
            get
            {
                return ResourceManager.GetString("Msg_LimparTudo", resourceCulture);
            }
        }


        internal static string Msg_Limpeza
        {
            get
            {
                return ResourceManager.GetString("Msg_Limpeza", resourceCulture);
            }
        }


        internal static string Msg_LinkCopiado
        {
            get
            {
                return ResourceManager.GetString("Msg_LinkCopiado", resourceCulture);
            }
        }


        internal static string Msg_LinkHLSM3U8Detectado
        {
            get
            {
                return ResourceManager.GetString("Msg_LinkHLSM3U8Detectado", resourceCulture);
            }
        }


        internal static string Msg_LinksCopiados
        {
            get
            {
                return ResourceManager.GetString("Msg_LinksCopiados", resourceCulture);
            }
        }


        internal static string Msg_ListaLote
        {
            get
            {
                return ResourceManager.GetString("Msg_ListaLote", resourceCulture);
            }
        }


        internal static string Msg_LoginCanceladoUsuarioCookiesNaoGerados
        {
            get
            {
                return ResourceManager.GetString("Msg_LoginCanceladoUsuarioCookiesNaoGerados", resourceCulture);
            }
        }


        internal static string Msg_LoginNecessarioRecusado
        {
            get
            {
                return ResourceManager.GetString("Msg_LoginNecessarioRecusado", resourceCulture);
            }
        }


        internal static string Msg_Looking_for_information
        {
            get
            {
                return ResourceManager.GetString("Msg_Looking_for_information", resourceCulture);
            }
        }


        internal static string Msg_Maximo
        {
            get
            {
                return ResourceManager.GetString("Msg_Maximo", resourceCulture);
            }
        }


        internal static string Msg_maximum_255_characters
        {
            get
            {
                return ResourceManager.GetString("Msg_maximum_255_characters", resourceCulture);
            }
        }


        internal static string Msg_Media_Manager_did_not_find_an_active_browser
        {
            get
            {
                return ResourceManager.GetString("Msg_Media_Manager_did_not_find_an_active_browser", resourceCulture);
            }
        }


        internal static string Msg_MelhorQualidadeOriginal
        {
            get
            {
                return ResourceManager.GetString("Msg_MelhorQualidadeOriginal", resourceCulture);
            }
        }


        internal static string Msg_Mensagemaqui
        {
            get
            {
                return ResourceManager.GetString("Msg_Mensagemaqui", resourceCulture);
            }
        }


        internal static string Msg_MeusFavoritos
        {
            get
            {
                return ResourceManager.GetString("Msg_MeusFavoritos", resourceCulture);
            }
        }


        internal static string Msg_MuitoBaixa
        {
            get
            {
                return ResourceManager.GetString("Msg_MuitoBaixa", resourceCulture);
            }
        }


        internal static string Msg_Nao_e_possivel_mudar_idioma_com_downloads_ativos
        {
            get
            {
                return ResourceManager.GetString("Msg_Nao_e_possivel_mudar_idioma_com_downloads_ativos", resourceCulture);
            }
        }


        internal static string Msg_Nenhum_aplicativo_de_Torrent_foi_detectado
        {
            get
            {
                return ResourceManager.GetString("Msg_Nenhum_aplicativo_de_Torrent_foi_detectado", resourceCulture);
            }
        }


        internal static string Msg_NenhumLinkValidoEncontrado
        {
            get
            {
                return ResourceManager.GetString("Msg_NenhumLinkValidoEncontrado", resourceCulture);
            }
        }


        internal static string Msg_new_version_of_the_KF_YouTube_Engine
        {
            get
            {
                return ResourceManager.GetString("Msg_new_version_of_the_KF_YouTube_Engine", resourceCulture);
            }
        }


        internal static string Msg_No_internet_connection
        {
            get
            {
                return ResourceManager.GetString("Msg_No_internet_connection", resourceCulture);
            }
        }


        internal static string Msg_NoCompression
        {
            get
            {
                return ResourceManager.GetString("Msg_NoCompression", resourceCulture);
            }
        }


        internal static string Msg_NormalVideoAudio
        {
            get
            {
                return ResourceManager.GetString("Msg_NormalVideoAudio", resourceCulture);
            }
        }


        internal static string Msg_Notice
        {
            get
            {
                return ResourceManager.GetString("Msg_Notice", resourceCulture);
            }
        }


        internal static string Msg_O_progresso_pode_ser_acompanhado_painel_lateral_direito
        {
            get
            {
                return ResourceManager.GetString("Msg_O_progresso_pode_ser_acompanhado_painel_lateral_direito", resourceCulture);
            }
        }


        internal static string Msg_O_video_ainda_esta_sendo_processado
        {
            get
            {
                return ResourceManager.GetString("Msg_O_video_ainda_esta_sendo_processado", resourceCulture);
            }
        }


        internal static string Msg_Origem
        {
            get
            {
                return ResourceManager.GetString("Msg_Origem", resourceCulture);
            }
        }


        internal static string Msg_Otimo
        {
            get
            {
                return ResourceManager.GetString("Msg_Otimo", resourceCulture);
            }
        }


        internal static string Msg_OU
        {
            get
            {
                return ResourceManager.GetString("Msg_OU", resourceCulture);
            }
        }


        internal static string Msg_Padrao
        {
            get
            {
                return ResourceManager.GetString("Msg_Padrao", resourceCulture);
            }
        }


        internal static string Msg_PaginaAdicionadaFavoritos
        {
            get
            {
                return ResourceManager.GetString("Msg_PaginaAdicionadaFavoritos", resourceCulture);
            }
        }


        internal static string Msg_PARANDO
        {
            get
            {
                return ResourceManager.GetString("Msg_PARANDO", resourceCulture);
            }
        }


        internal static string Msg_PASSWORD
        {
            get
            {
                return ResourceManager.GetString("Msg_PASSWORD", resourceCulture);
            }
        }


        internal static string Msg_PastaTemporariaEstaVazia
        {
            get
            {
                return ResourceManager.GetString("Msg_PastaTemporariaEstaVazia", resourceCulture);
            }
        }


        internal static string Msg_Pausado
        {
            get
            {
                return ResourceManager.GetString("Msg_Pausado", resourceCulture);
            }
        }


        internal static string Msg_Paused
        {
            get
            {
                return ResourceManager.GetString("Msg_Paused", resourceCulture);
            }
        }


        internal static string Msg_player_components_LibVLC
        {
            get
            {
                return ResourceManager.GetString("Msg_player_components_LibVLC", resourceCulture);
            }
        }


        internal static string Msg_Processando_video
        {
            get
            {
                return ResourceManager.GetString("Msg_Processando_video", resourceCulture);
            }
        }


        internal static string Msg_ProcessandoLista
        {
            get
            {
                return ResourceManager.GetString("Msg_ProcessandoLista", resourceCulture);
            }
        }


        internal static string Msg_ProcessandoUnindo
        {
            get
            {
                return ResourceManager.GetString("Msg_ProcessandoUnindo", resourceCulture);
            }
        }


        internal static string Msg_ProntoParaBaixar
        {
            get
            {
                return ResourceManager.GetString("Msg_ProntoParaBaixar", resourceCulture);
            }
        }


        internal static string Msg_Protecao_ZalriTia
        {
            get
            {
                return ResourceManager.GetString("Msg_Protecao_ZalriTia", resourceCulture);
            }
        }


        internal static string Msg_Qualidade
        {
            get
            {
                return ResourceManager.GetString("Msg_Qualidade", resourceCulture);
            }
        }


        internal static string Msg_QualidadeExtremaPesado
        {
            get
            {
                return ResourceManager.GetString("Msg_QualidadeExtremaPesado", resourceCulture);
            }
        }


        internal static string Msg_Quando_processamento_terminar_video_youtube_site_cripto_ia
        {
            get
            {
                return ResourceManager.GetString("Msg_Quando_processamento_terminar_video_youtube_site_cripto_ia", resourceCulture);
            }
        }


        internal static string Msg_Question_DownloadNoRetomadoUmVezPusado
        {
            get
            {
                return ResourceManager.GetString("Msg_Question_DownloadNoRetomadoUmVezPusado", resourceCulture);
            }
        }


        internal static string Msg_Question_downloadPodeRetomado
        {
            get
            {
                return ResourceManager.GetString("Msg_Question_downloadPodeRetomado", resourceCulture);
            }
        }


        internal static string Msg_Question_ExcluirArquivoBaixado
        {
            get
            {
                return ResourceManager.GetString("Msg_Question_ExcluirArquivoBaixado", resourceCulture);
            }
        }


        internal static string Msg_Question_IssoExcluirarTodosOsArquivos
        {
            get
            {
                return ResourceManager.GetString("Msg_Question_IssoExcluirarTodosOsArquivos", resourceCulture);
            }
        }


        internal static string Msg_Question_TemCertezaExluirSelecionados
        {
            get
            {
                return ResourceManager.GetString("Msg_Question_TemCertezaExluirSelecionados", resourceCulture);
            }
        }


        internal static string Msg_Question_VerificacaoErroCRC32
        {
            get
            {
                return ResourceManager.GetString("Msg_Question_VerificacaoErroCRC32", resourceCulture);
            }
        }


        internal static string Msg_Recarregar
        {
            get
            {
                return ResourceManager.GetString("Msg_Recarregar", resourceCulture);
            }
        }


        internal static string Msg_Recolher
        {
            get
            {
                return ResourceManager.GetString("Msg_Recolher", resourceCulture);
            }
        }


        internal static string Msg_RemoteFileChanged
        {
            get
            {
                return ResourceManager.GetString("Msg_RemoteFileChanged", resourceCulture);
            }
        }


        internal static string Msg_Remover
        {
            get
            {
                return ResourceManager.GetString("Msg_Remover", resourceCulture);
            }
        }


        internal static string Msg_RemoverDaLista
        {
            get
            {
                return ResourceManager.GetString("Msg_RemoverDaLista", resourceCulture);
            }
        }


        internal static string Msg_RemoverHistorico
        {
            get
            {
                return ResourceManager.GetString("Msg_RemoverHistorico", resourceCulture);
            }
        }


        internal static string Msg_Restante
        {
            get
            {
                return ResourceManager.GetString("Msg_Restante", resourceCulture);
            }
        }


        internal static string Msg_resume
        {
            get
            {
                return ResourceManager.GetString("Msg_resume", resourceCulture);
            }
        }


        internal static string Msg_Scan_error
        {
            get
            {
                return ResourceManager.GetString("Msg_Scan_error", resourceCulture);
            }
        }


        internal static string Msg_Se_nao_tem_recomendamos_qBittorrent
        {
            get
            {
                return ResourceManager.GetString("Msg_Se_nao_tem_recomendamos_qBittorrent", resourceCulture);
            }
        }


        internal static string Msg_Se_voce_ja_tem_tente_COPIAR_O_LINK
        {
            get
            {
                return ResourceManager.GetString("Msg_Se_voce_ja_tem_tente_COPIAR_O_LINK", resourceCulture);
            }
        }


        internal static string Msg_SelecioneArquivo
        {
            get
            {
                return ResourceManager.GetString("Msg_SelecioneArquivo", resourceCulture);
            }
        }


        internal static string Msg_SelecioneArquivoComparar
        {
            get
            {
                return ResourceManager.GetString("Msg_SelecioneArquivoComparar", resourceCulture);
            }
        }


        internal static string Msg_SelecioneArquivosMidia
        {
            get
            {
                return ResourceManager.GetString("Msg_SelecioneArquivosMidia", resourceCulture);
            }
        }


        internal static string Msg_Select_the_folder_to_send
        {
            get
            {
                return ResourceManager.GetString("Msg_Select_the_folder_to_send", resourceCulture);
            }
        }


        internal static string Msg_Select_the_location_to_save
        {
            get
            {
                return ResourceManager.GetString("Msg_Select_the_location_to_save", resourceCulture);
            }
        }


        internal static string Msg_SemCompressao
        {
            get
            {
                return ResourceManager.GetString("Msg_SemCompressao", resourceCulture);
            }
        }


        internal static string Msg_SemPerdas
        {
            get
            {
                return ResourceManager.GetString("Msg_SemPerdas", resourceCulture);
            }
        }


        internal static string Msg_SemRecodificar
        {
            get
            {
                return ResourceManager.GetString("Msg_SemRecodificar", resourceCulture);
            }
        }


        internal static string Msg_Server_did_not_respond
        {
            get
            {
                return ResourceManager.GetString("Msg_Server_did_not_respond", resourceCulture);
            }
        }


        internal static string Msg_Server_started_but_did_not_respond_Please_try_again
        {
            get
            {
                return ResourceManager.GetString("Msg_Server_started_but_did_not_respond_Please_try_again", resourceCulture);
            }
        }


        internal static string Msg_SessionAtualizada
        {
            get
            {
                return ResourceManager.GetString("Msg_SessionAtualizada", resourceCulture);
            }
        }


        internal static string Msg_Starting
        {
            get
            {
                return ResourceManager.GetString("Msg_Starting", resourceCulture);
            }
        }


        internal static string Msg_Status_ParandoDownloads
        {
            get
            {
                return ResourceManager.GetString("Msg_Status_ParandoDownloads", resourceCulture);
            }
        }


        internal static string Msg_Structural_Error
        {
            get
            {
                return ResourceManager.GetString("Msg_Structural_Error", resourceCulture);
            }
        }


        internal static string Msg_SucessoAbrirPasta
        {
            get
            {
                return ResourceManager.GetString("Msg_SucessoAbrirPasta", resourceCulture);
            }
        }


        internal static string Msg_Telegram_API_is_down
        {
            get
            {
                return ResourceManager.GetString("Msg_Telegram_API_is_down", resourceCulture);
            }
        }


        internal static string Msg_Telegram_File_Manager
        {
            get
            {
                return ResourceManager.GetString("Msg_Telegram_File_Manager", resourceCulture);
            }
        }


        internal static string Msg_Temporary_error
        {
            get
            {
                return ResourceManager.GetString("Msg_Temporary_error", resourceCulture);
            }
        }


        internal static string Msg_The_file
        {
            get
            {
                return ResourceManager.GetString("Msg_The_file", resourceCulture);
            }
        }


        internal static string Msg_The_folder
        {
            get
            {
                return ResourceManager.GetString("Msg_The_folder", resourceCulture);
            }
        }


        internal static string Msg_The_local_server_could_not_be_started_Please_try_again
        {
            get
            {
                return ResourceManager.GetString("Msg_The_local_server_could_not_be_started_Please_try_again", resourceCulture);
            }
        }


        internal static string Msg_The_maximum_allowed_file_size_is
        {
            get
            {
                return ResourceManager.GetString("Msg_The_maximum_allowed_file_size_is", resourceCulture);
            }
        }


        internal static string Msg_There_is_a_pending_folder_upload_Do_you_want_to_continue
        {
            get
            {
                return ResourceManager.GetString("Msg_There_is_a_pending_folder_upload_Do_you_want_to_continue", resourceCulture);
            }
        }


        internal static string Msg_This_image_is_too_large
        {
            get
            {
                return ResourceManager.GetString("Msg_This_image_is_too_large", resourceCulture);
            }
        }


        internal static string Msg_Titulo
        {
            get
            {
                return ResourceManager.GetString("Msg_Titulo", resourceCulture);
            }
        }


        internal static string Msg_TodosArquivos
        {
            get
            {
                return ResourceManager.GetString("Msg_TodosArquivos", resourceCulture);
            }
        }


        internal static string Msg_Trocar
        {
            get
            {
                return ResourceManager.GetString("Msg_Trocar", resourceCulture);
            }
        }


        internal static string Msg_Trying_again_in
        {
            get
            {
                return ResourceManager.GetString("Msg_Trying_again_in", resourceCulture);
            }
        }


        internal static string Msg_UltraRapidoArquivoMaior
        {
            get
            {
                return ResourceManager.GetString("Msg_UltraRapidoArquivoMaior", resourceCulture);
            }
        }


        internal static string Msg_Um_site_tentou_iniciar_um_download
        {
            get
            {
                return ResourceManager.GetString("Msg_Um_site_tentou_iniciar_um_download", resourceCulture);
            }
        }


        internal static string Msg_UmLinkLinha
        {
            get
            {
                return ResourceManager.GetString("Msg_UmLinkLinha", resourceCulture);
            }
        }


        internal static string Msg_Unauthenticated_user
        {
            get
            {
                return ResourceManager.GetString("Msg_Unauthenticated_user", resourceCulture);
            }
        }


        internal static string Msg_UnirAudioAltaQualidade
        {
            get
            {
                return ResourceManager.GetString("Msg_UnirAudioAltaQualidade", resourceCulture);
            }
        }


        internal static string Msg_Unknown_authentication_error
        {
            get
            {
                return ResourceManager.GetString("Msg_Unknown_authentication_error", resourceCulture);
            }
        }


        internal static string Msg_Upgrade_your_plan_to_continue
        {
            get
            {
                return ResourceManager.GetString("Msg_Upgrade_your_plan_to_continue", resourceCulture);
            }
        }


        internal static string Msg_URLCopiadaAreaTransferencia
        {
            get
            {
                return ResourceManager.GetString("Msg_URLCopiadaAreaTransferencia", resourceCulture);
            }
        }


        internal static string Msg_VALIDACAOINTEGRIDADE
        {
            get
            {
                return ResourceManager.GetString("Msg_VALIDACAOINTEGRIDADE", resourceCulture);
            }
        }


        internal static string Msg_ValidandoSession
        {
            get
            {
                return ResourceManager.GetString("Msg_ValidandoSession", resourceCulture);
            }
        }


        internal static string Msg_VerDownloads
        {
            get
            {
                return ResourceManager.GetString("Msg_VerDownloads", resourceCulture);
            }
        }


        internal static string Msg_VerFavoritos
        {
            get
            {
                return ResourceManager.GetString("Msg_VerFavoritos", resourceCulture);
            }
        }


        internal static string Msg_VIDEO
        {
            get
            {
                return ResourceManager.GetString("Msg_VIDEO", resourceCulture);
            }
        }


        internal static string Msg_VideoComum
        {
            get
            {
                return ResourceManager.GetString("Msg_VideoComum", resourceCulture);
            }
        }


        internal static string Msg_VideoDetectado
        {
            get
            {
                return ResourceManager.GetString("Msg_VideoDetectado", resourceCulture);
            }
        }


        internal static string Msg_VídeoGeral
        {
            get
            {
                return ResourceManager.GetString("Msg_VídeoGeral", resourceCulture);
            }
        }


        internal static string Msg_VídeosDetectados
        {
            get
            {
                return ResourceManager.GetString("Msg_VídeosDetectados", resourceCulture);
            }
        }


        internal static string Msg_VideoUnico
        {
            get
            {
                return ResourceManager.GetString("Msg_VideoUnico", resourceCulture);
            }
        }


        internal static string Msg_Wait
        {
            get
            {
                return ResourceManager.GetString("Msg_Wait", resourceCulture);
            }
        }


        internal static string Msg_WebView2RuntimeInstalado
        {
            get
            {
                return ResourceManager.GetString("Msg_WebView2RuntimeInstalado", resourceCulture);
            }
        }


        internal static string Msg_Welcome
        {
            get
            {
                return ResourceManager.GetString("Msg_Welcome", resourceCulture);
            }
        }


        internal static string Msg_when_retrieving_folder_properties
        {
            get
            {
                return ResourceManager.GetString("Msg_when_retrieving_folder_properties", resourceCulture);
            }
        }


        internal static string Msg_Your_account_has_reached_its_file_limit
        {
            get
            {
                return ResourceManager.GetString("Msg_Your_account_has_reached_its_file_limit", resourceCulture);
            }
        }


        internal static string Msg_Your_account_is_out_of_storage_space
        {
            get
            {
                return ResourceManager.GetString("Msg_Your_account_is_out_of_storage_space", resourceCulture);
            }
        }


        internal static string Msg_YouTubeSolicitouLogin
        {
            get
            {
                return ResourceManager.GetString("Msg_YouTubeSolicitouLogin", resourceCulture);
            }
        }


        internal static string notifyIconBody
        {
            get
            {
                return ResourceManager.GetString("notifyIconBody", resourceCulture);
            }
        }


        internal static string notifyIconTitle
        {
            get
            {
                return ResourceManager.GetString("notifyIconTitle", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap open_file_40455
        {
            get
            {
                object obj = ResourceManager.GetObject("open-file_40455", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap open_file_40455_32px
        {
            get
            {
                object obj = ResourceManager.GetObject("open-file_40455-32px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap open_in_browser_24
        {
            get
            {
                object obj = ResourceManager.GetObject("open-in-browser-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap padlock_5_24
        {
            get
            {
                object obj = ResourceManager.GetObject("padlock-5-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string PastaNoExiste
        {
            get
            {
                return ResourceManager.GetString("PastaNoExiste", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap pause_24
        {
            get
            {
                object obj = ResourceManager.GetObject("pause-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap play_4_24
        {
            get
            {
                object obj = ResourceManager.GetObject("play-4-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap play_4_24_blue
        {
            get
            {
                object obj = ResourceManager.GetObject("play-4-24_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap reiniciar
        {
            get
            {
                object obj = ResourceManager.GetObject("reiniciar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap reload
        {
            get
            {
                object obj = ResourceManager.GetObject("reload", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string ResetBody
        {
            get
            {
                return ResourceManager.GetString("ResetBody", resourceCulture);
            }
        }

        internal static string ResetDefault
        {
            get
            {
                return ResourceManager.GetString("ResetDefault", resourceCulture);
            }
        }


        internal static string ResetTitle
        {
            get
            {
                return ResourceManager.GetString("ResetTitle", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap samsung_24
        {
            get
            {
                object obj = ResourceManager.GetObject("samsung-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap samsung_24_blue
        {
            get
            {
                object obj = ResourceManager.GetObject("samsung-24_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap samsung_32
        {
            get
            {
                object obj = ResourceManager.GetObject("samsung-32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap save_as_24
        {
            get
            {
                object obj = ResourceManager.GetObject("save-as-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap search_16_24
        {
            get
            {
                object obj = ResourceManager.GetObject("search-16-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap search_2_16
        {
            get
            {
                object obj = ResourceManager.GetObject("search-2-16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap search_2_16_blu
        {
            get
            {
                object obj = ResourceManager.GetObject("search-2-16-blu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap search_2_16_ff
        {
            get
            {
                object obj = ResourceManager.GetObject("search-2-16-ff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap search_2_24
        {
            get
            {
                object obj = ResourceManager.GetObject("search-2-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap search_2_24_ff
        {
            get
            {
                object obj = ResourceManager.GetObject("search-2-24-ff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap send_file_24
        {
            get
            {
                object obj = ResourceManager.GetObject("send-file-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap settings
        {
            get
            {
                object obj = ResourceManager.GetObject("settings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap settings_10_24
        {
            get
            {
                object obj = ResourceManager.GetObject("settings-10-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap settings_25_24
        {
            get
            {
                object obj = ResourceManager.GetObject("settings-25-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap software_update_icon
        {
            get
            {
                object obj = ResourceManager.GetObject("software-update-icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static string Status_Baixando
        {
            get
            {
                return ResourceManager.GetString("Status_Baixando", resourceCulture);
            }
        }


        internal static string Success
        {
            get
            {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }


        internal static string Title_AutoReparo
        {
            get
            {
                return ResourceManager.GetString("Title_AutoReparo", resourceCulture);
            }
        }


        internal static string Title_Cancelado
        {
            get
            {
                return ResourceManager.GetString("Title_Cancelado", resourceCulture);
            }
        }


        internal static string Title_DecryptError
        {
            get
            {
                return ResourceManager.GetString("Title_DecryptError", resourceCulture);
            }
        }


        internal static string Title_DirectoryNotFound
        {
            get
            {
                return ResourceManager.GetString("Title_DirectoryNotFound", resourceCulture);
            }
        }


        internal static string Title_DownloadConcluido
        {
            get
            {
                return ResourceManager.GetString("Title_DownloadConcluido", resourceCulture);
            }
        }


        internal static string Title_DownloadError
        {
            get
            {
                return ResourceManager.GetString("Title_DownloadError", resourceCulture);
            }
        }


        internal static string Title_ErroDesconhecido
        {
            get
            {
                return ResourceManager.GetString("Title_ErroDesconhecido", resourceCulture);
            }
        }


        internal static string Title_ErrorOpeningFile
        {
            get
            {
                return ResourceManager.GetString("Title_ErrorOpeningFile", resourceCulture);
            }
        }


        internal static string Title_FileNotFound
        {
            get
            {
                return ResourceManager.GetString("Title_FileNotFound", resourceCulture);
            }
        }


        internal static string Title_InstalandoRecurso
        {
            get
            {
                return ResourceManager.GetString("Title_InstalandoRecurso", resourceCulture);
            }
        }


        internal static string Title_Pronto
        {
            get
            {
                return ResourceManager.GetString("Title_Pronto", resourceCulture);
            }
        }


        internal static string Title_SegurancadoSite
        {
            get
            {
                return ResourceManager.GetString("Title_SegurancadoSite", resourceCulture);
            }
        }


        internal static string Title_UrlExpired
        {
            get
            {
                return ResourceManager.GetString("Title_UrlExpired", resourceCulture);
            }
        }


        internal static System.Drawing.Bitmap Untitled_11
        {
            get
            {
                object obj = ResourceManager.GetObject("Untitled-11", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap update
        {
            get
            {
                object obj = ResourceManager.GetObject("update", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap youtube_3_24
        {
            get
            {
                object obj = ResourceManager.GetObject("youtube-3-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap youtube_6_24
        {
            get
            {
                object obj = ResourceManager.GetObject("youtube-6-24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
