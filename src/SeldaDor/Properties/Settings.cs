/*
 * Gives the program typed access to its App.config settings through one shared Settings instance.
 * Application-scoped values, such as the local-config flag and the Firebird user and password, are
 * read-only. User-scoped values for the bobina check can also be set. Each getter reads the base
 * indexer by name and casts the result to the declared type; the DefaultSettingValue attribute
 * supplies the value when the config holds none.
 */
namespace SeldaDor.Properties {
    /// <summary>
    ///   Configurações do programa (seção SeldaDor.Properties.Settings do App.config).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// ApplicationSettingsBase.Synchronized returns a thread-safe wrapper, so Default can be
        /// shared across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        ///   Grava banco de dados e configurações na pasta do executável em vez da pasta comum de dados.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseLocalConfig {
            get {
                return ((bool)(this["UseLocalConfig"]));
            }
        }
        
        /// <summary>
        ///   Usuário e senha do Firebird usados nas conexões ao banco de dados e no gbak.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SYSDBA")]
        public string usuarioBaseDados {
            get {
                return ((string)(this["usuarioBaseDados"]));
            }
        }
        
        /// <summary>
        /// Password paired with usuarioBaseDados; being application-scoped, it has no setter and
        /// changes only through App.config.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("masterkey")]
        public string senhaBaseDados {
            get {
                return ((string)(this["senhaBaseDados"]));
            }
        }
        
        /// <summary>
        /// User-scoped and off by default; a value set here stays in memory until Save is called on
        /// the settings.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool sentinelaBobina {
            get {
                return ((bool)(this["sentinelaBobina"]));
            }
            set {
                this["sentinelaBobina"] = value;
            }
        }
        
        /// <summary>
        ///   Intervalo da verificação de bobina, em minutos.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int bobinaTempo {
            get {
                return ((int)(this["bobinaTempo"]));
            }
            set {
                this["bobinaTempo"] = value;
            }
        }
        
        /// <summary>
        /// User-scoped integer with a default of 10, read and written the same way as bobinaTempo.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int bobinaTamanho {
            get {
                return ((int)(this["bobinaTamanho"]));
            }
            set {
                this["bobinaTamanho"] = value;
            }
        }
    }
}
