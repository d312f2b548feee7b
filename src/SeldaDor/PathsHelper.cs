/*
 * Resolves where the program reads and writes its data files and migrates data left by older
 * installations. Every data path is built from AppDataPath, which chooses the localPath override
 * first, then the program's startup folder when the UseLocalConfig setting is on, then the common
 * application-data folder. Reads look in that data folder and then beside the executable, while
 * editable paths first copy a file found only beside the executable into the data folder.
 * UpgradeFromOldVersion fills an empty data folder from the newest older version folder it finds,
 * and it may then update the global configuration.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary> Classe utilitária para gerenciamento de arquivos/pastas. </summary>
    static class PathsHelper
    {
        /// <summary>
        /// When non-null this wins over every other choice in AppDataPath, so it has to be set
        /// before any path is resolved; otherwise earlier callers get a different folder.
        /// </summary>
        public static string localPath = null;

        /// <summary> Retorna o caminho completo onde <paramref name="filename"/>
        /// deve ser escrito.
        /// ## NÃO FAZ VALIDAÇÃO DE CAMINHO, APENAS RETORNA ##. </summary>
        public static string CreateFilePath(string filename)
        {
            // Always points into the data folder and never beside the executable, so a file
            // written here is the one GetReadableFilePath finds first.
            return AppDataFile(filename);
        }

        /// <summary> Retorna o caminho completo do arquivo para leitura em
        /// <paramref name="filename"/>, ou null caso não exista em nenhum dos
        /// caminhos válidos. </summary>
        public static string GetReadableFilePath(string filename)
        {
            string appdata;

            // The data folder is checked first, so a user's copy shadows the one shipped beside
            // the executable.
            appdata = AppDataFile(filename);
            if (File.Exists(appdata))
                return appdata;
            else
            {
                string program;

                // This is the fallback beside the executable; null means the file is in neither
                // place.
                program = GetProgramFilePath(filename);
                if (File.Exists(program))
                    return program;
                else
                    return null;
            }
        }

        /// <summary> Retorna o caminho completo do arquivo para escrita em
        /// <paramref name="filename"/>. Caso o arquivo não esteja presente na
        /// pasta de usuário mas esteja na pasta do programa, duplica. Caso não
        /// exista em nenhum lugar, retorna null. </summary>
        public static string GetEditableFilePath(string filename)
        {
            string appdata = AppDataFile(filename);
            if (File.Exists(appdata))
                return appdata;
            else
            {
                string program;

                program = GetProgramFilePath(filename);
                if (!File.Exists(program))
                    return null;
                else
                {
                    try
                    {
                        // No overwrite is requested, and any exception (a missing or denied data
                        // folder, or a file created meanwhile) makes the method return null, the
                        // same as a file found nowhere.
                        File.Copy(program, appdata);
                    }
                    catch
                    {
                        return null;
                    }

                    // Later calls find this copy at the first check and return it without copying
                    // again.
                    return appdata;
                }
            }
        }

        /// <summary>
        /// Gives the editable path when the file exists in either folder; otherwise it gives a
        /// data-folder path where the caller can create the file. A failed copy in
        /// GetEditableFilePath also ends here and yields that data-folder path.
        /// </summary>
        public static string GetOrCreateEditableFilePath(string filename)
        {
            string path = GetEditableFilePath(filename);

            if (path == null)
                path = CreateFilePath(filename);

            return path;
        }

        /// <summary> Retorna a pasta onde será aberto o arquivo de configuração. </summary>
        public static string AppDataPath()
        {
            // Resolved on every call, so changing localPath or the setting redirects all later
            // paths.
            if (localPath != null)
                return localPath;
            else if (SeldaDor.Properties.Settings.Default.UseLocalConfig)
                return Application.StartupPath;
            else
                return Application.CommonAppDataPath;
        }

        /// <summary>
        /// Path.Combine returns filename unchanged when it is already rooted, so an absolute name
        /// escapes the data folder.
        /// </summary>
        public static string AppDataFile(string filename)
        {
            return Path.Combine(AppDataPath(), filename);
        }

        /// <summary> Retorna o caminho completo de <paramref name="filename"/>
        /// na pasta do executável do programa. </summary>
        private static string GetProgramFilePath(string filename)
        {
            // Unlike AppDataFile, this ignores localPath and the settings and always uses the
            // executable's folder.
            return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), filename);
        }

        /// <summary>
        /// NotUpgraded covers both nothing to migrate and a data folder that already holds files.
        /// FailedDiskFull is returned after the files copied so far have been deleted.
        /// </summary>
        public enum UpgradeResult
        {
            NotUpgraded,
            Successful,
            FailedDiskFull,
            Error
        }

        /// <summary>
        /// Migrates only into a data folder that has no files yet. Failures other than low disk
        /// space are not turned into a result value and reach the caller as exceptions.
        /// </summary>
        public static UpgradeResult UpgradeFromOldVersion()
        {
            try
            {
                // Six candidate folders, each expected to hold subfolders named by four dotted
                // numbers: the parent of CommonAppDataPath, four sibling product folders two
                // levels up, and the parent of the current data folder. A candidate whose path
                // cannot be built is set to null and skipped.
                DirectoryInfo oldPath1, oldPath2, oldPath3, oldPath4, oldPath5, oldPath6;
                {
                    try
                    {
                        oldPath1 = new DirectoryInfo(Path.GetFullPath(Path.Combine(Application.CommonAppDataPath, "..")));
                    }
                    catch
                    {
                        oldPath1 = null;
                    }

                    try
                    {
                        oldPath2 = new DirectoryInfo(Path.GetFullPath(Path.Combine(Application.CommonAppDataPath, @"..\..\Gerenciador REP iDX iDClass")));
                    }
                    catch
                    {
                        oldPath2 = null;
                    }
                    try
                    {
                        oldPath3 = new DirectoryInfo(Path.GetFullPath(Path.Combine(Application.CommonAppDataPath, @"..\..\SeldaDor REP iDX")));
                    }
                    catch
                    {
                        oldPath3 = null;
                    }
                    try
                    {
                        oldPath4 = new DirectoryInfo(Path.GetFullPath(Path.Combine(Application.CommonAppDataPath, @"..\..\SeldaDor REP")));
                    }
                    catch
                    {
                        oldPath4 = null;
                    }
                    try
                    {
                        oldPath5 = new DirectoryInfo(Path.GetFullPath(Path.Combine(Application.CommonAppDataPath, @"..\..\SeldaDor")));
                    }
                    catch
                    {
                        oldPath5 = null;
                    }

                    try
                    {
                        // This is the parent of whichever folder AppDataPath chose, so with
                        // localPath or UseLocalConfig it differs from the first candidate.
                        oldPath6 = new DirectoryInfo(AppDataFile(".."));
                    }
                    catch
                    {
                        oldPath6 = null;
                    }
                }

                DirectoryInfo newPath;
                int maxVerMajor = 0, maxVerMinor = 0, maxVerRevision = 0, maxVerBuild = 0;

                {
                    newPath = new DirectoryInfo(AppDataPath());

                    // Any file already present cancels the migration; subfolders do not count. If
                    // the folder is missing, GetFiles throws and the exception reaches the caller.
                    if (newPath.GetFiles().Length > 0)
                        return UpgradeResult.NotUpgraded;
                }

                DirectoryInfo bestOldPath = null;
                bool isDefaultConfig = false;

                // Candidates are searched in order, and the search stops at the first one that
                // holds any eligible version folder, so a newer version in a later candidate is
                // never considered.
                for (int i = 0; i < 6; i++)
                {
                    DirectoryInfo oldPath = null;

                    switch (i)
                    {
                        case 0:
                            oldPath = oldPath1;
                            break;
                        case 1:
                            oldPath = oldPath2;
                            break;
                        case 2:
                            oldPath = oldPath3;
                            break;
                        case 3:
                            oldPath = oldPath4;
                            break;
                        case 4:
                            oldPath = oldPath5;
                            break;
                        case 5:
                            oldPath = oldPath6;
                            break;
                        default:
                            throw new Exception();
                    }

                    if ((oldPath != null) && oldPath.Exists)
                    {
                        Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;

                        foreach (var dir in oldPath.GetDirectories("*.*.*.*"))
                        {
                            // A split limit of 5 makes names with more than four parts produce
                            // five elements, which the length check rejects. For example,
                            // "1.2.3.4.5" matches the pattern but is skipped.
                            string[] nameVer = dir.Name.Split(new char[] { '.' }, 5);
                            int verMajor, verMinor, verRevision, verBuild;
                            if (nameVer.Length != 4)
                                continue;
                            if ((!int.TryParse(nameVer[0], out verMajor))
                                || (!int.TryParse(nameVer[1], out verMinor))
                                || (!int.TryParse(nameVer[2], out verRevision))
                                || (!int.TryParse(nameVer[3], out verBuild)))
                            {
                                continue;
                            }
                            if (verMajor > appVersion.Major)
                                continue;
                            if ((verMajor == appVersion.Major) && (verMinor > appVersion.Minor))
                                continue;
                            if ((verMajor == appVersion.Major) && (verMinor == appVersion.Minor) && (verRevision > appVersion.Build))
                                continue;
                            if ((verMajor == appVersion.Major) && (verMinor == appVersion.Minor) && (verRevision == appVersion.Build) && (verBuild >= appVersion.Revision))
                                continue;

                            if ((verMajor > maxVerMajor)
                                || ((verMajor == maxVerMajor) && (verMinor > maxVerMinor))
                                || ((verMajor == maxVerMajor) && (verMinor == maxVerMinor) && (verRevision > maxVerRevision))
                                || ((verMajor == maxVerMajor) && (verMinor == maxVerMinor) && (verRevision == maxVerRevision) && (verBuild > maxVerBuild))
                                )
                            {
                                maxVerMajor = verMajor;
                                maxVerMinor = verMinor;
                                maxVerRevision = verRevision;
                                maxVerBuild = verBuild;
                                bestOldPath = dir;
                                // A source from any candidate except the first triggers the
                                // configuration update after copying.
                                isDefaultConfig = i != 0;
                            }
                        }

                        // Stops the search after the first candidate that produced a source.
                        if (bestOldPath != null)
                            break;
                    }
                }

                if (bestOldPath == null)
                    return UpgradeResult.NotUpgraded;

                // The drive is taken from the first character of the target path, where the files
                // are copied to, so this only works for drive-letter paths, not UNC paths.
                var freeSpaceDisk = new DriveInfo(newPath.FullName[0].ToString());

                // Only top-level files are copied; subfolders of the source version folder are
                // not.
                foreach (var oldFile in bestOldPath.GetFiles())
                {
                    // Error logs and any .fdb other than briledex.fdb are left behind; only that
                    // single database file is migrated.
                    if (oldFile.Name.StartsWith("logerro_", StringComparison.InvariantCultureIgnoreCase))
                        continue;
                    // Both names are lowered, so the extension and name checks ignore case.
                    if ((oldFile.Extension.ToLower() == ".fdb") && (oldFile.Name.ToLower() != "briledex.fdb"))
                        continue;

                    // Each file is checked on its own against the current free space. On shortage,
                    // every file in the target is deleted; the target held none at the start, so
                    // only files copied by this run are removed.
                    if (freeSpaceDisk.AvailableFreeSpace < oldFile.Length)
                    {
                        foreach (var newFileToDelete in newPath.GetFiles())
                        {
                            newFileToDelete.Delete();
                        }
                        return UpgradeResult.FailedDiskFull;
                    }

                    var filename = AppDataFile(oldFile.Name);
                    // With overwrite off, an existing target file throws and ends the migration,
                    // and the files already copied stay in place.
                    oldFile.CopyTo(filename, false);
                }

                // Loads the global configuration from its file, which may have just been copied,
                // sets "basedados.padrao" to true, and saves only when that set call returns true.
                if (isDefaultConfig)
                {
                    CidConfig.Global.LoadConfig(CidConfig.Global.FileName);
                    if (CidConfig.Global.TrySetNodeValue("basedados.padrao", true))
                        CidConfig.Global.SaveConfig();
                }

                return UpgradeResult.Successful;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
