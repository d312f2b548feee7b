/*
 * Starts the Windows Forms manager application. Main first handles at most one command-line
 * switch: showing the data folder, using a local folder, the password-reset challenge, database
 * administration, component registration or help. It then uses a named mutex to stop a second
 * instance and runs the Principal form. By default the first process is a watchdog and never opens
 * the UI itself. It launches a copy of itself with -nowdt, and Wdt_LaunchAgain starts that copy
 * again each time it exits, until the closed.dat check succeeds. The password-reset switch and
 * CheckUnlockCode share the UNLOCK_ constants, so a challenge number and its unlock code come from
 * the same seeded Random sequence.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace SeldaDor
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    static class Program
    {
        /// <summary>
        /// Base name of the single-instance mutex. -local and UseLocalConfig append a hash of a
        /// path, so copies using different folders or executables get separate mutexes and can run
        /// side by side.
        /// </summary>
        static string s_MutexName = "SeldaDor_REP";

        // Dados de desbloqueio SALT -----

        static string UNLOCK_ALGVER = "A";
        /// <summary>
        /// Unlock codes have exactly this many characters. CheckUnlockCode rejects any other
        /// length, including the "?" used when the reset dialog is cancelled.
        /// </summary>
        static int UNLOCK_NCHARS = 8;
        /// <summary>
        /// 35 symbols: 26 letters and the digits 1 to 9. Random.Next(UNLOCK_ALPHABET.Length) picks
        /// indexes 0 to 34, so codes never contain 0. Comparison is case-sensitive.
        /// </summary>
        static string UNLOCK_ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ123456789";
        /// <summary>
        /// XORed with the challenge number to seed Random, both when a code is generated (-passwd
        /// root) and when one is checked, so both sides must use the same value.
        /// </summary>
        static int UNLOCK_MAGIC = 703704;

        // -------------------------------




        static bool m_WdtCompleted;

        public static string SpecialVersion
        {
            get { return null; }
        }

        public static string ReleaseDate
        {
            get { return "101/10//2014"; }
        }
        static string s_ver = null;

        /// <summary>
        /// Retorna a versão completa do formato S.M.Rev
        /// </summary>
        public static string Version
        {
            get
            {
                if (s_ver == null)
                {
                    // Cached on first read, since the assembly version cannot change while the
                    // process runs.
                    s_ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                // SpecialVersion always returns null, so Version is just the assembly version
                // string.
                if (SpecialVersion != null)
                    return s_ver + " - " + SpecialVersion;
                else
                    return s_ver;
            }
        }

        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>

        public static Principal FormPrincipal = null;
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Mutex m = null;
            // mc starts as "no mutex with s_MutexName exists yet" and later holds createdNew from
            // the Mutex constructor. mcu means another instance holds or guards the mutex. wdt
            // selects watchdog mode; /i, /f, /e, /a, -local, -nowdt and a valid -passwd code turn
            // it off.
            bool mc = false;
            bool mcu = false;
            bool cmdExit = false;

            bool wdt = true;
            bool resetPasswd = false;

            #region Linha de comandos

            if (args.Length > 0)
            {
                Console.WriteLine(string.Format("BrileDex - Gerenciador (versão {0} - {1})", Version, ReleaseDate));
                Console.WriteLine("Todos os direitos reservados");
                Console.WriteLine("------");
                Console.WriteLine();
                // Only args[0] selects the switch, and lower-casing makes "/DIR" equal to "/dir".
                // Switches that set cmdExit end Main after their work. The others fall through to
                // normal startup, and args is still passed to Principal.
                switch (args[0].ToLower())
                {
                    case "/i":
                    case "/f":
                    case "/e":
                    case "/a":
                        // These switches only disable the watchdog; Principal receives the
                        // arguments themselves.
                        wdt = false;
                        break;

                    case "-d":
                    case "/d":
                    case "-dir":
                    case "/dir":
                    case "-dirs":
                    case "/dirs":
                        // aqui pra baixo: notifica o usuário dos diretórios dos arquivos:
                        Console.WriteLine("Os arquivos de dados estão gravados em:");
                        Console.WriteLine("   " + PathsHelper.AppDataPath());

                        MessageBox.Show("Os arquivos de dados estão gravados em:\r\n" +
                                        "   " + PathsHelper.AppDataPath(),
                                        "BrileDex",
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);

                        cmdExit = true;
                        break;

                    case "local":
                    case "-local":
                    case "/local":
                        if (args.Length == 2)
                        {
                            var ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                            PathsHelper.localPath = Path.Combine(
                                Application.StartupPath,
                                args[1],
                                string.Format("{0}.{1}.{2}.{3}", ver.Major, ver.MajorRevision, ver.Build, ver.MinorRevision));

                            if (!Directory.Exists(PathsHelper.localPath))
                                Directory.CreateDirectory(PathsHelper.localPath);

                            // Appending the path hash stops instances using different local
                            // folders from seeing each other as already running.
                            s_MutexName += PostData.HashMD5(PathsHelper.localPath);

                            wdt = false;
                            break;
                        }
                        else
                        {
                            MessageBox.Show("Informe a pasta a ser usadada",
                                        "BrileDex",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        cmdExit = true;
                        break;

                    case "-passwd":

                        // Unseeded Random, used only to draw the challenge number below.
                        Random r = new Random();


                        // Admin side. "-passwd root A123456" drops the first character (the
                        // UNLOCK_ALGVER letter) and parses 123456. It then replays the same seeded
                        // sequence CheckUnlockCode uses, shows the expected code and exits. If the
                        // rest is not numeric, Main ends silently.
                        if (args.Length == 3 && args[1] == "root" && args[2].Length > 1)
                        {
                            if (!Int32.TryParse(args[2].Substring(1), out int n))
                                return;

                            char[] chars = new char[UNLOCK_NCHARS];
                            r = new Random(n ^ UNLOCK_MAGIC);

                            for (int i = 0; i < UNLOCK_NCHARS; i++)
                                chars[i] = UNLOCK_ALPHABET[r.Next(UNLOCK_ALPHABET.Length)];

                            MessageBox.Show(
                                "Código de desbloqueio\r\n\r\n" + new string(chars),
                                "Admin",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information
                            );

                            return;
                        }

                        // The challenge is 0 to 999999, shown with the UNLOCK_ALGVER prefix, e.g.
                        // "A42".
                        int num = r.Next(1000000);

                        using (var f = new frmResetPassword())
                        {
                            f.Number = UNLOCK_ALGVER + num.ToString();
                            f.ShowDialog();

                            string s = "?";
                            if (f.DialogResult == System.Windows.Forms.DialogResult.OK)
                                s = f.UnlockCode.Trim();

                            // A cancelled dialog leaves s as "?", which fails the length check.
                            bool ok = CheckUnlockCode(num, s);

                            if (ok)
                            {
                                // A valid code continues startup without the watchdog and tells
                                // Principal to reset the password. An invalid code only shows the
                                // message; the break still leads to a normal startup with the
                                // watchdog.
                                resetPasswd = true;
                                wdt = false;
                                break;
                            }
                            else
                            {
                                MessageBox.Show(
                                    "O código de desbloqueio não é válido. Por favor, tente novamente.",
                                    "Código inválido",
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Information
                                );
                            }
                        }
                        break;

                    case "-su": // executa as funções de aministraçao do servico do banco de dados (admin / root)

                        // Without "root" as the second argument nothing is done and Main exits.
                        // The database is backed up before it is opened for the admin form. If
                        // backup or open returns false the form is skipped, and any exception is
                        // swallowed.
                        if (args.Length >= 2 && args[1] == "root")
                        {
                            MessageBox.Show(
                               "Essa opção só deverá ser usada por pessoal autorizado BrileDex.\r\n" +
                                "A BrileDex não se responsabiliza por qualquer uso indevido dessa ferramenta.",
                               "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            try
                            {
                                if (BaseDados.backup())
                                {
                                    if (BaseDados.Abre())
                                    {
                                        var f = new frmAdminDB();
                                        f.ShowDialog();
                                        f.Dispose();
                                        BaseDados.Fecha();
                                    }
                                }
                            }
                            catch { }
                        }
                        cmdExit = true;
                        break;

                    case "-reg":
                        try
                        {
                            // When not elevated, this relaunches the executable with -reg through
                            // the runas verb and ends without waiting; the elevated copy does the
                            // registration.
                            if (!HasAdministrativeRights())
                            {
                                RunElevated(Application.ExecutablePath, "-reg");
                                return;
                            }

                            string dir = Path.GetDirectoryName(Application.ExecutablePath);
                            string[] reg_dll = new string[] {
                                Path.Combine(dir, "biokey.ocx")
                            };

                            var sb = new System.Text.StringBuilder();
                            // One Process object is reused for each file. ExitCode is read after
                            // WaitForExit, and exit code 0 is reported as OK.
                            System.Diagnostics.Process p = new System.Diagnostics.Process();
                            p.StartInfo.FileName = "regsvr32.exe";
                            p.StartInfo.UseShellExecute = false;

                            for (int i = 0; i < reg_dll.Length; i++)
                            {
                                p.StartInfo.Arguments = " /s \"" + reg_dll[i] + "\"";
                                p.Start();
                                p.WaitForExit();

                                sb.AppendFormat("{0}: {1}\r\n", reg_dll[i], p.ExitCode == 0 ? "OK" : "Erro");
                            }

                            sb.Insert(0, "Concluído!\r\n\r\n");
                            MessageBox.Show(sb.ToString(), "Concluído", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Detalhes do erro:\r\n\r\n" + ex.ToString(), "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        cmdExit = true;
                        break;

                    case "-nowdt":
                        wdt = false;
                        break;

                    // Unknown switch: prints and shows the help, then exits.
                    default:
                        Console.WriteLine("Comandos disponíveis:");
                        Console.WriteLine("  -dir\n  -dirs\n  -d\n  /dir\n   /dirs\n  -local pasta\n  /d");
                        Console.WriteLine("     Exibe informações do local onde os arquivos de dados são gravados.");
                        Console.WriteLine();
                        Console.WriteLine("  -passwd");
                        Console.WriteLine("     Executa em modo especial para restaurar senha padrão.");


                        MessageBox.Show("Comandos disponíveis:\r\n" +
                                        "  -dir\n  -dirs\n  -d\n  /dir\n  /dirs\n  /d\r\n" +
                                        "     Exibe informações do local onde os arquivos de dados são gravados.\r\n\r\n" +
                                        "  -passwd\r\n" +
                                        "     Executa em modo especial para restaurar senha padrão.\r\n\r\n" +
                                        "  -reg\r\n" +
                                        "     Registra as DLL's necessárias para o funcionamento do Gerenciador.\r\n" +
                                        "  -local pasta\r\n" +
                                        "     inicia usando uma pasta como local de configuração e banco de dados.",
                                        "BrileDex",
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                        cmdExit = true;
                        break;
                }

                if (cmdExit)
                    return;
            }
            #endregion

            // If CheckDlls reports false and the user agrees, registration runs elevated and this
            // process waits for it. It then restarts itself with the original arguments joined by
            // spaces and exits.
            if (!CheckDlls())
            {
                var r = MessageBox.Show("Alguns componentes necessários para o funcionamento do Gerenciador não estão instalados. Deseja tentar instalá-los agora?",
                   "Instalação incompleta", MessageBoxButtons.YesNo, MessageBoxIcon.Error);

                if (r != DialogResult.Yes)
                    return;

                RunElevated(true, Application.ExecutablePath, "-reg");

                string cmd = "";
                for (int i = 0; i < args.Length; i++)
                {
                    cmd += args[i];
                    if (i < (args.Length - 1))
                        cmd += " ";
                }

                System.Diagnostics.Process.Start(Application.ExecutablePath, cmd);
                return;
            }

            // With UseLocalConfig, the hash of the executable path gives each installed copy its
            // own mutex.
            if (Properties.Settings.Default.UseLocalConfig)
            {
                s_MutexName += PostData.HashMD5(Application.ExecutablePath);
            }

            try
            {
                // OpenExisting throws WaitHandleCannotBeOpenedException when no mutex with this
                // name exists (sets mc). It throws UnauthorizedAccessException when the mutex
                // exists but cannot be opened with the requested rights (sets mcu).
                m = Mutex.OpenExisting(s_MutexName);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                mc = true;
            }
            catch (UnauthorizedAccessException)
            {
                mcu = true;
            }

            // Watchdog mode never shows the UI. If no instance holds the mutex, this process
            // becomes the supervisor. It blocks, polling every 500 ms, until Wdt or
            // Wdt_LaunchAgain sets m_WdtCompleted. Otherwise it reports that the program is
            // already running.
            if (wdt)
            {
                if (mc)
                {
                    m_WdtCompleted = false;
                    Wdt();
                    while (!m_WdtCompleted)
                        Thread.Sleep(500);
                    return;
                }
                else
                {
                    MessageBox.Show("O programa já está em execução!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }


            if (mc)
            {
                // Created already owned by this thread. The out mc becomes false if another
                // process created the same name in the meantime.
                m = new Mutex(true, s_MutexName, out mc);
            }

            if (!mc)
            {
                try
                {
                    // The mutex already existed, so this tries to take it without waiting. A
                    // failure, or an exception such as an abandoned mutex, means another instance
                    // owns it.
                    if (!m.WaitOne(0, false))
                        mcu = true;
                }
                catch
                {
                    mcu = true;
                }
            }

            if (mcu)
            {

                //Não usar Editavel.CaixaDeMensagem por não ter traduzido porque o programa
                //ainda nao foi iniciado
                MessageBox.Show("O programa já está em execução!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
                return;
            }

            try
            {
                // Applies only when the config has a "webservice" key. codempresa must exist and
                // parse as an Int32, and Cripto.Codificar of it must equal chavecripto. Any
                // failure shows the message and exits before the main form is created.
                if (System.Configuration.ConfigurationManager.AppSettings["webservice"] != null)
                {
                    try
                    {
                        if (System.Configuration.ConfigurationManager.AppSettings["codempresa"] == null)
                            throw new Exception("Parâmetro 'codempresa' inexistente no arquivo config");
                        if (System.Configuration.ConfigurationManager.AppSettings["chavecripto"] == null)
                            throw new Exception("Parâmetro 'chavecripto' inexistente no arquivo config");
                        try
                        {
                            Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["codempresa"]);
                        }
                        catch
                        {
                            throw new Exception("Parâmetro 'codempresa' inválido no arquivo config");
                        }
                        if (Cripto.Codificar(System.Configuration.ConfigurationManager.AppSettings["codempresa"]) != System.Configuration.ConfigurationManager.AppSettings["chavecripto"])
                            throw new Exception("Parâmetro 'chavecripto' inválido no arquivo config");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit();
                        return;
                    }
                }

                FormPrincipal = new Principal(args);


                FormPrincipal.ResetPasswd = resetPasswd;

                // Sends exceptions from the UI thread to the log instead of the default dialog.
                Application.ThreadException += Application_ThreadException;
                Application.Run(FormPrincipal);

                try
                {
                    // Written only after Application.Run returns normally; this marker is what
                    // Wdt_LaunchAgain checks before relaunching. Errors are ignored.
                    var closedFilePath = PathsHelper.GetOrCreateEditableFilePath("closed.dat");
                    if ((closedFilePath != null) && (!File.Exists(closedFilePath)))
                        File.Create(closedFilePath).Close();
                }
                catch { }
            }
            catch (Exception ex)
            {
                try
                {
                    // Exceptions escaping startup or the form are logged, and failures while
                    // logging are ignored.
                    BaseDados.gravaLog("Falha no aplicativo:\r\n" + ex.ToString(), true);
                }
                catch { }
            }
            finally
            {
                // Releases the mutex taken by new Mutex(true, ...) or WaitOne, so a later launch
                // can acquire it.
                m.ReleaseMutex();
            }
        }

        /// <summary>
        /// Confere o código de desbloqueio digitado para o número de desafio num (-passwd).
        /// </summary>
        internal static bool CheckUnlockCode(int num, string s)
        {
            // Regenerates the code from num ^ UNLOCK_MAGIC with the same alphabet and length as
            // the -passwd root branch. It compares character by character and stops at the first
            // mismatch. A given seed gives System.Random a repeatable sequence, so both sides
            // produce the same characters.
            bool ok = false;

            if (s.Length == UNLOCK_NCHARS)
            {
                ok = true;
                Random r = new Random(num ^ UNLOCK_MAGIC);
                char[] chars = new char[UNLOCK_NCHARS];

                for (int i = 0; i < UNLOCK_NCHARS; i++)
                {
                    chars[i] = UNLOCK_ALPHABET[r.Next(UNLOCK_ALPHABET.Length)];
                    if (s[i] != chars[i])
                    {
                        ok = false;
                        break;
                    }
                }
            }

            return ok;
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Swallows its own failures so a logging error cannot raise another exception inside
            // the handler.
            try
            {
                string exceptionText = "";
                if (e.Exception != null)
                    exceptionText = e.Exception.ToString();

                BaseDados.gravaLog("Application.ThreadException:\r\n" + exceptionText, true);
            }
            catch { }
        }

        static void Wdt()
        {
            try
            {
                try
                {
                    // Removes the previous marker so the relaunch check sees only what the new
                    // child writes on a normal shutdown.
                    var closedFilePath = PathsHelper.GetEditableFilePath("closed.dat");
                    if ((closedFilePath != null) && File.Exists(closedFilePath))
                        File.Delete(closedFilePath);
                }
                catch { }

                // The child runs with -nowdt, so it takes the mutex and shows the UI instead of
                // becoming another watchdog. Exited is raised only because EnableRaisingEvents is
                // true.
                var psi = new System.Diagnostics.ProcessStartInfo(Application.ExecutablePath, "-nowdt");
                var proc = new System.Diagnostics.Process();
                proc.StartInfo = psi;
                proc.EnableRaisingEvents = true;

                proc.Exited += Wdt_LaunchAgain;
                proc.Start();
            }
            catch
            {
                // No child runs, so the watchdog's wait in Main ends.
                m_WdtCompleted = true;
            }
        }

        private static void Wdt_LaunchAgain(object sender, EventArgs e)
        {
            // Exited is raised on a thread other than Main's, which is why Main polls
            // m_WdtCompleted. The loop stops once GetEditableFilePath returns a path for
            // closed.dat; otherwise Wdt starts the child again.
            if (PathsHelper.GetEditableFilePath("closed.dat") != null)
            {
                m_WdtCompleted = true;
                return;
            }
            Wdt();
        }

        static bool CheckDlls()
        {
            return true;
        }

        /// <summary>
        /// Executa uma aplicação como administrador
        /// </summary>
        public static bool RunElevated(string fileName, string args)
        {
            // Same as the three-argument overload, without waiting for the started process.
            return RunElevated(false, fileName, args);
        }

        /// <summary>
        /// Executa uma aplicação como administrador
        /// </summary>
        public static bool RunElevated(bool waitExit, string fileName, string args)
        {
            var processInfo = new System.Diagnostics.ProcessStartInfo();
            // The runas verb asks the shell to start the process elevated. If the user cancels,
            // Process.Start throws Win32Exception and the method returns false.
            processInfo.Verb = "runas";
            processInfo.FileName = fileName;
            processInfo.Arguments = args;
            try
            {
                var p = System.Diagnostics.Process.Start(processInfo);
                // With waitExit, blocks until the elevated process ends.
                if (waitExit)
                    p.WaitForExit();
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //Do nothing. Probably the user canceled the UAC window
                return false;
            }

            return true;
        }

        /// <summary>
        /// Retorna se tem permissões administrativas
        /// </summary>
        public static bool HasAdministrativeRights()
        {
            bool isAdmin;
            // OS major version 5 or lower counts as admin without a check. From 6 on, the current
            // Windows identity must be in the built-in Administrators role.
            if (System.Environment.OSVersion.Version.Major <= 5) // XP or lower
            {
                isAdmin = true;
            }
            else // Vista or oher
            {
                System.Security.Principal.WindowsIdentity id = System.Security.Principal.WindowsIdentity.GetCurrent();
                System.Security.Principal.WindowsPrincipal p = new System.Security.Principal.WindowsPrincipal(id);
                isAdmin = p.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            }

            return isAdmin;
        }
    }
}
