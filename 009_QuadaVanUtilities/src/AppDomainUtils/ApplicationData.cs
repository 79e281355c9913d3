/*
 * Builds file and folder paths under the roaming and local application data folders, creating
 * missing directories along the way. A FileExistsAction decides whether an existing file at the
 * resolved path is kept, deleted, or sidestepped with a numbered name. Most roaming paths take the
 * form AppData\product\subproduct, where the product and subproduct names start from embedded
 * resources and pass through ConfigAppDomain.GetValue under fixed keys. The XML helpers resolve a
 * path with one of these builders and hand it to Serializer, while the Revit helpers read, edit
 * and write back the controlled application's library path dictionary. Every member is static and
 * nothing is cached, so each call re-reads the folders and settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuadaVan.Utilities.SerializationUtils;
using QuadaVan.Utilities.Properties;

namespace QuadaVan.Utilities.AppDomainUtils
{
    /// <summary>
    /// Static helper class with no instance state. The Delete branch and the index-suffix loops are
    /// repeated in several methods that differ only in their base folder.
    /// </summary>
    public class ApplicationData
    {

        /// <summary>
        /// Boolean shortcut: true maps to Delete and false to None, so the index-suffix actions
        /// can't be reached through this overload. With false, an existing file is left in place
        /// and its path is returned unchanged.
        /// </summary>
        public static string GetFileName(string FileName, Boolean DeleteIfExist)
        {
            return GetFileName(FileName, (DeleteIfExist ? ApplicationData.FileExistsAction.Delete : ApplicationData.FileExistsAction.None));
        }

        /// <summary>
        /// Same true/false mapping as GetFileName, but the file lands directly in the product
        /// folder with no subproduct level.
        /// </summary>
        public static string GetFileNameInToolsFolder(string FileName, Boolean DeleteIfExist)
        {
            return GetFileNameInToolsFolder(FileName, (DeleteIfExist ? ApplicationData.FileExistsAction.Delete : ApplicationData.FileExistsAction.None));
        }

        /// <summary>
        /// Resolves AppData\product\subproduct without creating anything. Each resource value goes
        /// to ConfigAppDomain.GetValue as its second argument. The subproduct is then looked up
        /// again under the _HACK key, with the already resolved value as that argument, so whatever
        /// that last lookup returns becomes the subproduct folder.
        /// </summary>
        public static string GetApplicationDataAndToolFolder()
        {
            string sApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string sProductFolder = QuadaVan.Utilities.Properties.Resources.ApplicationData_ProductA60;
            string sSubProductFolder = QuadaVan.Utilities.Properties.Resources.ApplicationData_SubProductA60;
            string sProductFolderDomain = ConfigAppDomain.GetValue("ApplicationData_ProductA60", sProductFolder);
            string sSubProductFolderDomain = ConfigAppDomain.GetValue("ApplicationData_SubProductA60", sSubProductFolder);
            sSubProductFolderDomain = ConfigAppDomain.GetValue("ApplicationData_SubProductA60_HACK", sSubProductFolderDomain);
            string toolName = System.IO.Path.Combine(sProductFolderDomain, sSubProductFolderDomain);
            string ret = System.IO.Path.Combine(sApplicationData, toolName);
            return ret;
        }

        /// <summary>
        /// Appends folderName to the product\subproduct folder. When createIfNotExist is true and
        /// InputOutputUtilities.DirectoryExists reports false, InputOutputUtilities.CreateDirectory
        /// is called. With false, the path is returned whether or not it exists.
        /// </summary>
        public static string GetFolderInApplicationDataAndToolFolder(string folderName, bool createIfNotExist = true)
        {
            string ret = GetApplicationDataAndToolFolder();
            ret = System.IO.Path.Combine(ret, folderName);
            if (createIfNotExist && InputOutputUtilities.DirectoryExists(ret) == false) { InputOutputUtilities.CreateDirectory(ret); }
            return ret;
        }

        /// <summary>
        /// Uses the same product lookup as the parameterless overload, but the caller's toolName
        /// replaces the subproduct level and no _HACK key is consulted. Example: product P and
        /// toolName Reports give AppData\P\Reports.
        /// </summary>
        public static string GetApplicationDataAndToolFolder(string toolName)
        {
            string sApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string sProductFolder = QuadaVan.Utilities.Properties.Resources.ApplicationData_ProductA60;
            string sSubProductFolder = QuadaVan.Utilities.Properties.Resources.ApplicationData_SubProductA60;
            string sProductFolderDomain = ConfigAppDomain.GetValue("ApplicationData_ProductA60", sProductFolder);
            string toolNameDomain = toolName;
            string toolName2 = System.IO.Path.Combine(sProductFolderDomain, toolNameDomain);
            string ret = System.IO.Path.Combine(sApplicationData, toolName2);
            return ret;
        }

        /// <summary>
        /// Skips the resources and ConfigAppDomain entirely; both segments come from the caller,
        /// giving AppData\t4rName\toolWithVersionName.
        /// </summary>
        public static string GetApplicationDataAndToolFolder(string t4rName, string toolWithVersionName)
        {
            string sApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            return System.IO.Path.Combine(sApplicationData, t4rName, toolWithVersionName);
        }

        /// <summary>
        /// Returns AppData\product only, using the same product lookup as the other builders; no
        /// directory is created.
        /// </summary>
        public static string GetApplicationData()
        {
            string sApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string sProductFolder = QuadaVan.Utilities.Properties.Resources.ApplicationData_ProductA60;

            string sProductFolderDomain = ConfigAppDomain.GetValue("ApplicationData_ProductA60", sProductFolder);

            string folder = System.IO.Path.Combine(sApplicationData, sProductFolderDomain);
            return folder;
        }

        /// <summary>
        /// Main resolver for files under AppData\product\subproduct. FileName may carry subfolders:
        /// the relative path is combined with the tool folder and then split again, so the file
        /// name and its directory are handled separately. Example: product P, subproduct S and
        /// FileName Logs\run.txt give the directory P\S\Logs and the file name run.txt.
        /// AppData\P\S\Logs is created if needed, and AppData\P\S\Logs\run.txt is returned when no
        /// file exists there.
        /// </summary>
        public static string GetFileName(string FileName, ApplicationData.FileExistsAction fileExistsAction)
        {
            FileName = StringUtils.PrepareFileName(FileName);

            string sApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string sProductFolder = QuadaVan.Utilities.Properties.Resources.ApplicationData_ProductA60;
            string sSubProductFolder = QuadaVan.Utilities.Properties.Resources.ApplicationData_SubProductA60;
            string sProductFolderDomain = ConfigAppDomain.GetValue("ApplicationData_ProductA60", sProductFolder);
            string sSubProductFolderDomain = ConfigAppDomain.GetValue("ApplicationData_SubProductA60", sSubProductFolder);
            sSubProductFolderDomain = ConfigAppDomain.GetValue("ApplicationData_SubProductA60_HACK", sSubProductFolderDomain);
            string toolName = System.IO.Path.Combine(sProductFolderDomain, sSubProductFolderDomain);
            // Combining before splitting means any directory part of FileName is folded into
            // toolName by the GetDirectoryName call that follows.
            string Folder = System.IO.Path.Combine(toolName, FileName);

            /*Cogemos el nombre del fichero*/
            string sFileName = System.IO.Path.GetFileName(Folder);

            /*Cogemos el directorio del fichero para construir el directorio final y crearlo*/
            toolName = System.IO.Path.GetDirectoryName(Folder);

            string FullFolder = System.IO.Path.Combine(sApplicationData, toolName);

            // Directories are created one segment at a time from the AppData root, so each missing
            // level of the relative path is made in order and existing levels are skipped.
            if (!System.IO.Directory.Exists(FullFolder))
            {
                // Creamos el directorio
                string[] carpetas = toolName.Split(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                String directorio = sApplicationData;
                for (int i = 0; i < carpetas.Length; i++)
                {
                    directorio = System.IO.Path.Combine(directorio, carpetas[i]);
                    if (!System.IO.Directory.Exists(directorio))
                        System.IO.Directory.CreateDirectory(directorio);
                }
            }

            String sCompleteFolder = System.IO.Path.Combine(FullFolder, sFileName);
            // The action applies only when a file already exists; otherwise the computed path is
            // returned. None has no case, so it falls through and returns the existing file's
            // path.
            if (System.IO.File.Exists(sCompleteFolder))
            {
                switch (fileExistsAction)
                {

                    case ApplicationData.FileExistsAction.Delete:
                        {
                            InputOutputUtilities.DeleteFile(sCompleteFolder);
                            break;
                        }
                    // Tries a plain delete first. The index loop runs only when that delete
                    // throws, for example while another program holds the file open. When the
                    // delete succeeds, the original path is returned.
                    case ApplicationData.FileExistsAction.DeleteOrAddIndex:
                        {
                            try
                            {
                                System.IO.File.Delete(sCompleteFolder);
                            }
                            catch (Exception ex)
                            {
                                //Si no puede borrar el archivo porque lo tiene abierto (otra aplicación o por ejemplo Excel) 
                                //ponemos un número al final del nombre del archivo.   
                                int i = 1;
                                // Numbers start at 1 and count up until a free name is found,
                                // inserted between the base name and the extension. Example:
                                // report.xlsx becomes report1.xlsx, or report2.xlsx if
                                // report1.xlsx also exists. Only the file-name part of FileName is
                                // used and it is rejoined to FullFolder, which already holds any
                                // subfolders from FileName.
                                do
                                {
                                    string sFileName_i = System.IO.Path.GetFileNameWithoutExtension(FileName) + i + System.IO.Path.GetExtension(FileName);
                                    sCompleteFolder = System.IO.Path.Combine(FullFolder, sFileName_i);
                                    i++;
                                }
                                while (System.IO.File.Exists(sCompleteFolder));
                            }

                            break;
                        }

                    // Never deletes; it always returns a numbered name next to the existing file,
                    // using the same counting as the fallback above.
                    case ApplicationData.FileExistsAction.AddIndex:
                        {
                            //Ponemos un número al final del nombre del archivo.    
                            int i = 1;
                            do
                            {
                                string sFileName_i = System.IO.Path.GetFileNameWithoutExtension(FileName) + i + System.IO.Path.GetExtension(FileName);
                                sCompleteFolder = System.IO.Path.Combine(FullFolder, sFileName_i);
                                i++;
                            }
                            while (System.IO.File.Exists(sCompleteFolder));

                            break;
                        }
                }
            }

            return sCompleteFolder;
        }

        /// <summary>
        /// Uses the local, non-roaming application data folder and takes the subfolder from the
        /// caller, with no resource or ConfigAppDomain lookup. When the file exists, only Delete is
        /// acted on; every other action returns the existing file's path unchanged. FileName is not
        /// split, so subfolders inside it are not created here.
        /// </summary>
        public static string GetFileNameInUserLocal(string Folder, string FileName, ApplicationData.FileExistsAction fileExistsAction)
        {

            string sApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            string FullFolder = System.IO.Path.Combine(sApplicationData, Folder);

            if (!System.IO.Directory.Exists(FullFolder))
            {
                // Creamos el directorio
                string[] carpetas = Folder.Split(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                String directorio = sApplicationData;
                for (int i = 0; i < carpetas.Length; i++)
                {
                    directorio = System.IO.Path.Combine(directorio, carpetas[i]);
                    if (!System.IO.Directory.Exists(directorio))
                        System.IO.Directory.CreateDirectory(directorio);
                }
            }
            string sCompleteFolder = System.IO.Path.Combine(FullFolder, FileName);
            if (System.IO.File.Exists(sCompleteFolder))
            {
                switch (fileExistsAction)
                {

                    case ApplicationData.FileExistsAction.Delete:
                        {
                            InputOutputUtilities.DeleteFile(sCompleteFolder);
                            break;
                        }
                }
            }

            return sCompleteFolder;
        }

        /// <summary>
        /// Folder is an absolute base chosen by the caller. The check looks at the directory that
        /// would hold the file, so subfolders carried in FileName are taken into account.
        /// </summary>
        public static string GetFileNameInFolder(string FileName, string Folder, ApplicationData.FileExistsAction fileExistsAction)
        {
            string FullFolder = Folder;
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.IO.Path.Combine(FullFolder, FileName))))
            {
                // Creamos el directorio
                System.IO.Directory.CreateDirectory(Folder);
                // Folder itself is created first. Then every segment of FileName except the last,
                // which is the file name, is created beneath it. Example: a\b\c.txt creates
                // Folder\a and then Folder\a\b.
                string[] carpetas = FileName.Split(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                String directorio = Folder;
                for (int i = 0; i < carpetas.Length - 1; i++)
                {
                    directorio = System.IO.Path.Combine(directorio, carpetas[i]);
                    if (!System.IO.Directory.Exists(directorio))
                        System.IO.Directory.CreateDirectory(directorio);
                }
            }

            String sCompleteFolder = System.IO.Path.Combine(FullFolder, FileName);
            if (System.IO.File.Exists(sCompleteFolder))
            {
                switch (fileExistsAction)
                {

                    case ApplicationData.FileExistsAction.Delete:
                        {
                            InputOutputUtilities.DeleteFile(sCompleteFolder);
                            break;
                        }
                    case ApplicationData.FileExistsAction.DeleteOrAddIndex:
                        {
                            try
                            {
                                System.IO.File.Delete(sCompleteFolder);
                            }
                            catch (Exception ex)
                            {
                                //Si no puede borrar el archivo porque lo tiene abierto (otra aplicación o por ejemplo Excel) 
                                //ponemos un número al final del nombre del archivo.   
                                int i = 1;
                                do
                                {
                                    string sFileName_i = System.IO.Path.GetFileNameWithoutExtension(FileName) + i + System.IO.Path.GetExtension(FileName);
                                    // The numbered name goes into the directory of the current
                                    // candidate path, which stays the original file's directory,
                                    // so subfolders in FileName are kept. Example: a\c.txt becomes
                                    // Folder\a\c1.txt.
                                    sCompleteFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sCompleteFolder), sFileName_i);
                                    i++;
                                }
                                while (System.IO.File.Exists(sCompleteFolder));
                            }

                            break;
                        }

                    case ApplicationData.FileExistsAction.AddIndex:
                        {
                            //Ponemos un número al final del nombre del archivo.    
                            int i = 1;
                            do
                            {
                                string sFileName_i = System.IO.Path.GetFileNameWithoutExtension(FileName) + i + System.IO.Path.GetExtension(FileName);
                                sCompleteFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sCompleteFolder), sFileName_i);
                                i++;
                            }
                            while (System.IO.File.Exists(sCompleteFolder));

                            break;
                        }
                }
            }

            return sCompleteFolder;
        }

        /// <summary>
        /// Returns only the product folder name as a relative segment, after the same
        /// ConfigAppDomain lookup, with no AppData prefix.
        /// </summary>
        public static string GetToolNameFolder()
        {
            string sProductFolder = QuadaVan.Utilities.Properties.Resources.ApplicationData_ProductA60;
            string sProductFolderDomain = ConfigAppDomain.GetValue("ApplicationData_ProductA60", sProductFolder);
            return sProductFolderDomain;
        }

        /// <summary>
        /// When the full folder is missing, creates each segment of FolderName under Folder in
        /// order, then returns Folder\FolderName. The action argument is not read, so nothing is
        /// done about an existing folder.
        /// </summary>
        public static string GetFolderNameInFolder(string FolderName, string Folder, ApplicationData.FileExistsAction fileExistsAction)
        {
            string FullFolder = System.IO.Path.Combine(Folder, FolderName);
            if (!System.IO.Directory.Exists(FullFolder))
            {
                // Creamos el directorio
                string[] carpetas = FolderName.Split(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                String directorio = Folder;
                for (int i = 0; i < carpetas.Length; i++)
                {
                    directorio = System.IO.Path.Combine(directorio, carpetas[i]);
                    if (!System.IO.Directory.Exists(directorio))
                        System.IO.Directory.CreateDirectory(directorio);
                }
            }
            return FullFolder;
        }

        /// <summary>
        /// Same existence handling as GetFileName, but the base is AppData\product with no
        /// subproduct level. FileName is combined as given rather than split, so the directory loop
        /// only walks the product folder's own segments.
        /// </summary>
        public static string GetFileNameInToolsFolder(string FileName, ApplicationData.FileExistsAction fileExistsAction)
        {
            string sApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string sProductFolder = QuadaVan.Utilities.Properties.Resources.ApplicationData_ProductA60;
            string sProductFolderDomain = ConfigAppDomain.GetValue("ApplicationData_ProductA60", sProductFolder);

            string FullFolder = System.IO.Path.Combine(sApplicationData, sProductFolderDomain);
            if (!System.IO.Directory.Exists(FullFolder))
            {
                // Creamos el directorio
                string[] carpetas = sProductFolderDomain.Split(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                String directorio = sApplicationData;
                for (int i = 0; i < carpetas.Length; i++)
                {
                    directorio = System.IO.Path.Combine(directorio, carpetas[i]);
                    if (!System.IO.Directory.Exists(directorio))
                        System.IO.Directory.CreateDirectory(directorio);
                }
            }

            String sCompleteFolder = System.IO.Path.Combine(FullFolder, FileName);
            if (System.IO.File.Exists(sCompleteFolder))
            {
                switch (fileExistsAction)
                {

                    case ApplicationData.FileExistsAction.Delete:
                        {
                            InputOutputUtilities.DeleteFile(sCompleteFolder);
                            break;
                        }
                    case ApplicationData.FileExistsAction.DeleteOrAddIndex:
                        {
                            try
                            {
                                System.IO.File.Delete(sCompleteFolder);
                            }
                            catch (Exception ex)
                            {
                                //Si no puede borrar el archivo porque lo tiene abierto (otra aplicación o por ejemplo Excel) 
                                //ponemos un número al final del nombre del archivo.   
                                int i = 1;
                                do
                                {
                                    string sFileName_i = System.IO.Path.GetFileNameWithoutExtension(FileName) + i + System.IO.Path.GetExtension(FileName);
                                    sCompleteFolder = System.IO.Path.Combine(FullFolder, sFileName_i);
                                    i++;
                                }
                                while (System.IO.File.Exists(sCompleteFolder));
                            }

                            break;
                        }

                    case ApplicationData.FileExistsAction.AddIndex:
                        {
                            //Ponemos un número al final del nombre del archivo.    
                            int i = 1;
                            do
                            {
                                string sFileName_i = System.IO.Path.GetFileNameWithoutExtension(FileName) + i + System.IO.Path.GetExtension(FileName);
                                sCompleteFolder = System.IO.Path.Combine(FullFolder, sFileName_i);
                                i++;
                            }
                            while (System.IO.File.Exists(sCompleteFolder));

                            break;
                        }
                }
            }

            return sCompleteFolder;
        }

        /// <summary>
        /// Resolving with Delete creates the folders and removes any previous file before
        /// Serializer writes, so the output is always a new file under the same name.
        /// </summary>
        public static void SerializeXml(object oSerializationObject, string sFileName)
        {
            String sPath = GetFileName(sFileName, true);
            Serializer.SerializeXml(oSerializationObject, sPath);
        }

        /// <summary>
        /// Variant with explicit product and subproduct folders that skips the resources and
        /// ConfigAppDomain. The folder is created segment by segment here because GetFullPath,
        /// called next, only builds a path and never creates directories.
        /// </summary>
        public static void SerializeXml(object oSerializationObject, string sFileName, string productFolder, string subProductFolder)
        {
            string toolName = System.IO.Path.Combine(productFolder, subProductFolder);

            string sApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string FullFolder = System.IO.Path.Combine(sApplicationData, toolName);

            // esta parte del codigo significa que la carpeta no existe y crea la carpeta basandose en la que no se encuentra
            if (!System.IO.Directory.Exists(FullFolder))
            {
                // Creamos el directorio
                String[] carpetas = toolName.Split(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                String directorio = sApplicationData;
                for (int i = 0; i < carpetas.Length; i++)
                {
                    directorio = System.IO.Path.Combine(directorio, carpetas[i]);
                    if (!System.IO.Directory.Exists(directorio)) { System.IO.Directory.CreateDirectory(directorio); }
                }
            }

            // Delete removes any earlier file, so the serializer starts with no file at that path.
            String filePath = ApplicationData.GetFullPath(FullFolder, sFileName, FileExistsAction.Delete);
            Serializer.SerializeXml(oSerializationObject, filePath);
        }

        /// <summary>
        /// Resolving with Delete already removes an existing file inside GetFileName, and also
        /// creates the folder chain as a side effect. The resolved path is then passed to
        /// InputOutputUtilities.DeleteFile.
        /// </summary>
        public static void DeleteFile(String sFileName)
        {
            InputOutputUtilities.DeleteFile(GetFileName(sFileName, true));
        }

        /// <summary>
        /// Resolution uses None, so nothing is deleted, though GetFileName still creates any
        /// missing directories. A missing file returns null instead of calling the serializer. The
        /// last Serializer argument is the same flag that DeserializeXmlFromPath exposes as
        /// useCanDeserializeToCheck, fixed to false here.
        /// </summary>
        public static Object DeserializeXml(Type oSerializationClass, String sFileName)
        {
            string filePath = GetFileName(sFileName, false);
            if (System.IO.File.Exists(filePath))
            {
                return Serializer.DeserializeXml(oSerializationClass, filePath, false, false);
            }

            return null;
        }

        /// <summary>
        /// Reads from AppData\productFolder\subProductFolder. GetFullPath with None only builds the
        /// path, so unlike the other overload no directory is created. Returns null when the file
        /// is missing.
        /// </summary>
        public static Object DeserializeXml(Type oSerializationClass, String sFileName, string productFolder, string subProductFolder)
        {
            string toolName = System.IO.Path.Combine(productFolder, subProductFolder);
            string filePath = ApplicationData.GetFullPath(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), toolName), sFileName, FileExistsAction.None);
            if (System.IO.File.Exists(filePath))
            {
                return Serializer.DeserializeXml(oSerializationClass, filePath, false, false);
            }

            return null;
        }

        /// <summary>
        /// Pure path computation: GetFullPath with None neither creates folders nor touches an
        /// existing file.
        /// </summary>
        public static String GetFilePath(String sFileName, string productFolder, string subProductFolder)
        {
            string toolName = System.IO.Path.Combine(productFolder, subProductFolder);
            return ApplicationData.GetFullPath(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), toolName), sFileName, FileExistsAction.None);
        }

        /// <summary>
        /// Combines folder and FileName and applies the existence action without creating any
        /// directory, so the caller must make sure folder exists. Example: folder C:\Data, FileName
        /// out.csv and AddIndex with out.csv present return C:\Data\out1.csv, or out2.csv if
        /// out1.csv is also there. With DeleteOrAddIndex, the numbered name is used only if
        /// deleting out.csv throws.
        /// </summary>
        public static string GetFullPath(string folder, string FileName, ApplicationData.FileExistsAction fileExistsAction)
        {

            string sCompleteFolder = System.IO.Path.Combine(folder, FileName);
            if (System.IO.File.Exists(sCompleteFolder))
            {
                switch (fileExistsAction)
                {

                    case ApplicationData.FileExistsAction.Delete:
                        {
                            InputOutputUtilities.DeleteFile(sCompleteFolder);
                            break;
                        }
                    case ApplicationData.FileExistsAction.DeleteOrAddIndex:
                        {
                            try
                            {
                                System.IO.File.Delete(sCompleteFolder);
                            }
                            catch (Exception ex)
                            {
                                //Si no puede borrar el archivo porque lo tiene abierto (otra aplicación o por ejemplo Excel) 
                                //ponemos un número al final del nombre del archivo.   
                                int i = 1;
                                do
                                {
                                    var sFileName_i = System.IO.Path.GetFileNameWithoutExtension(FileName) + i + System.IO.Path.GetExtension(FileName);
                                    sCompleteFolder = System.IO.Path.Combine(folder, sFileName_i);
                                    i++;
                                }
                                while (System.IO.File.Exists(sCompleteFolder));
                            }

                            break;
                        }

                    case ApplicationData.FileExistsAction.AddIndex:
                        {
                            //Ponemos un número al final del nombre del archivo.    
                            int i = 1;
                            do
                            {
                                var sFileName_i = System.IO.Path.GetFileNameWithoutExtension(FileName) + i + System.IO.Path.GetExtension(FileName);
                                sCompleteFolder = System.IO.Path.Combine(folder, sFileName_i);
                                i++;
                            }
                            while (System.IO.File.Exists(sCompleteFolder));

                            break;
                        }
                }
            }
            return sCompleteFolder;
        }

        /// <summary>
        /// Checks writability by creating, writing and deleting a probe file. When
        /// AppData\product\subproduct exists, the probe goes there; otherwise it goes in the
        /// AppData root. These names come straight from the resources, without the ConfigAppDomain
        /// lookup the path builders use. Any exception, access-denied or other, returns false.
        /// FileMode.Create overwrites a probe left over from an earlier run.
        /// </summary>
        public static Boolean CheckWritePermissionsInApplicationDataFolder()
        {
            string sApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string toolName = System.IO.Path.Combine(QuadaVan.Utilities.Properties.Resources.ApplicationData_ProductA60, QuadaVan.Utilities.Properties.Resources.ApplicationData_SubProductA60);
            string FullFolder = System.IO.Path.Combine(sApplicationData, toolName);
            string testFileName = System.IO.Path.Combine(FullFolder, "test_Permissions.txt");

            if (System.IO.Directory.Exists(FullFolder))
            {
                try
                {
                    using (System.IO.FileStream stream = new System.IO.FileStream(testFileName, System.IO.FileMode.Create))
                    {
                        using (System.IO.TextWriter writer = new System.IO.StreamWriter(stream))
                        {
                            writer.WriteLine("some text");
                        }
                    }
                    System.IO.File.Delete(testFileName);
                }
                catch (UnauthorizedAccessException uaEx)
                {
                    return false;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            else
            {
                // Used when the tool folder has not been created yet: tests the AppData root
                // instead.
                testFileName = System.IO.Path.Combine(sApplicationData, "test_Permissions.txt");
                try
                {
                    using (System.IO.FileStream stream = new System.IO.FileStream(testFileName, System.IO.FileMode.Create))
                    {
                        using (System.IO.TextWriter writer = new System.IO.StreamWriter(stream))
                        {
                            writer.WriteLine("sometext");
                        }
                    }
                    System.IO.File.Delete(testFileName);
                }
                catch (UnauthorizedAccessException uaEx)
                {
                    return false;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same probe against a folder given by the caller. When the folder does not exist, no
        /// write is attempted and true is returned.
        /// </summary>
        public static Boolean CheckWritePermissionsInApplicationDataFolder(string folder)
        {           
             string testFileName = System.IO.Path.Combine(folder, "test_Permissions.txt");

            if (System.IO.Directory.Exists(folder))
            {
                try
                {
                    using (System.IO.FileStream stream = new System.IO.FileStream(testFileName, System.IO.FileMode.Create))
                    {
                        using (System.IO.TextWriter writer = new System.IO.StreamWriter(stream))
                        {
                            writer.WriteLine("some text");
                        }
                    }
                    System.IO.File.Delete(testFileName);
                }
                catch (UnauthorizedAccessException uaEx)
                {
                    return false;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }           
            return true;
        }

        /// <summary>
        /// Wraps the two-argument DeserializeXml so that any exception, whether from path
        /// resolution, folder creation or deserialization, returns null. That is the same value a
        /// missing file gives, so callers can't tell the two apart. The catchExceptions argument is
        /// not read.
        /// </summary>
        public static Object DeserializeXml(Type oSerializationClass, String sFileName, bool catchExceptions)
        {
            try
            {
                return DeserializeXml(oSerializationClass, sFileName);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Takes an absolute path with no resolution or folder creation. Returns null when the file
        /// is missing, and lets the caller choose the CanDeserialize check flag.
        /// </summary>
        public static Object DeserializeXmlFromPath(Type oSerializationClass, String fullPath, Boolean useCanDeserializeToCheck = false)
        {
            string filePath = fullPath;
            if (System.IO.File.Exists(filePath))
            {
                return Serializer.DeserializeXml(oSerializationClass, filePath, false, useCanDeserializeToCheck);
            }
            else { return null; }
        }

        /// <summary>
        /// Uses None, so an existing file is left alone, but GetFileName still creates any missing
        /// folders.
        /// </summary>
        public static String GetFilePath(String sFileName)
        {
            return GetFileName(sFileName, false);
        }

        /// <summary>
        /// Emulates a move within the tool folder by copying and then deleting. The target is
        /// resolved with Delete, so an existing file there is removed and File.Copy, which does not
        /// overwrite in this overload, can succeed. All exceptions are swallowed: if the copy
        /// fails, the old file stays; if only the delete fails, both files remain.
        /// </summary>
        public static void RenameFile(string pathOld, string pathNew)
        {
            try
            {
                string oldPath = GetFileName(pathOld, false);
                string newPath = GetFileName(pathNew, true);
                System.IO.File.Copy(oldPath, newPath);
                System.IO.File.Delete(oldPath);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Writes to the exact path given, with no folder creation or existence handling.
        /// </summary>
        public static void SerializeXmlWithPath(Object oSerializationObject, String fullPath)
        {
            Serializer.SerializeXml(oSerializationObject, fullPath);
        }

        /// <summary>
        /// Builds AppData\productFolder\subProductFolder from the arguments alone; nothing is
        /// created.
        /// </summary>
        public static string GetFolderPath(string productFolder, string subProductFolder)
        {
            string toolName = System.IO.Path.Combine(productFolder, subProductFolder);
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), toolName);
        }

        /// <summary>
        /// Borra fichero sin chequear si existe
        /// </summary>
        /// <param name="fullPath"></param>
        public static void DeleteFileByFullPath(String fullPath)
        {
            try
            {
                // Any exception, such as a missing directory or a locked file, is swallowed, so
                // the caller gets no sign of failure.
                System.IO.File.Delete(fullPath);
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Copia un fichero a la carpeta de UserDataPath de la aplicacion.
        /// Si ya existia en la carpeta, se borra antes de copiar
        /// </summary>
        /// <param name="sourceFullFileName">Ruta del fichero origen</param>
        /// <param name="destinationFileName">Ruta relativa a la aplicacion</param>
        /// <returns>Ruta absoluta del fichero destino, o vacio si no se pudo copiar</returns>
        public static string CopyFile2IsolatedStorage(String sourceFullFileName, String destinationFileName)
        {
            // Resolution runs outside the try. GetFileName creates the folders and deletes any
            // existing destination, so the copy does not run into an existing file, and exceptions
            // from that step reach the caller. Only copy failures become an empty string.
            String destinationFilePath = GetFileName(destinationFileName, true);
            try
            {
                System.IO.File.Copy(sourceFullFileName, destinationFilePath);
                return destinationFilePath;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Registers libraryPath in the Revit library path dictionary under "T4B " plus
        /// displayName. The removal step first drops the bare, "T4B " and "T4R " keys for that
        /// name. Example: displayName Doors ends up as the entry "T4B Doors" mapped to libraryPath,
        /// written back through SetLibraryPaths.
        /// </summary>
        public static void SetLibraryPaths(Autodesk.Revit.UI.UIControlledApplication application, string displayName, string libraryPath)
        {
            //Borramos de la lista la libreria correspondiente, para que en el siguiente paso se reescriba
            ApplicationData.RemoveFromLibraryPath(application, displayName);

            IDictionary<String, String> libPaths = application.ControlledApplication.GetLibraryPaths();
            // The prefix is applied after the removal call because RemoveFromLibraryPath builds
            // its own prefixed keys from the bare name.
            displayName = "T4B " + displayName;
            foreach (KeyValuePair<String, String> pair in libPaths)
            {
                if (pair.Key.Equals(displayName))
                {
                    if (pair.Value.Equals(libraryPath) == false)
                    {
                        // The dictionary is changed inside the foreach, but the method returns
                        // right after, so the enumerator never advances past the change. Removing
                        // the KeyValuePair matches on both key and value.
                        libPaths.Remove(pair);
                        libPaths.Add(displayName, libraryPath);
                        application.ControlledApplication.SetLibraryPaths(libPaths);
                    }
                    return;
                }
            }

            // Reached when no matching key was found; the new entry is added and the whole
            // dictionary is written back.
            libPaths.Add(displayName, libraryPath);
            application.ControlledApplication.SetLibraryPaths(libPaths);
        }

        public static void RemoveLibraryPath(Autodesk.Revit.UI.UIControlledApplication application, string displayName, string libraryPath)
        {
        }

        /// <summary>
        /// Removes up to three keys for one name: the bare displayName, "T4B " plus it, and "T4R "
        /// plus it. The dictionary is written back only when at least one key was removed. Any
        /// exception from reading, editing or writing is swallowed.
        /// </summary>
        public static void RemoveFromLibraryPath(Autodesk.Revit.UI.UIControlledApplication application, string displayName)
        {
            try
            {
                IDictionary<String, String> libPaths = application.ControlledApplication.GetLibraryPaths();
                String displayNameT4B = "T4B " + displayName;
                bool save = false;
                if (libPaths.ContainsKey(displayName))
                {
                    libPaths.Remove(displayName);
                    save = true;
                }
                if (libPaths.ContainsKey(displayNameT4B))
                {
                    libPaths.Remove(displayNameT4B);
                    save = true;
                }

                displayNameT4B = "T4R " + displayName;
                if (libPaths.ContainsKey(displayNameT4B))
                {
                    libPaths.Remove(displayNameT4B);
                    save = true;
                }

                if (save)
                {
                    application.ControlledApplication.SetLibraryPaths(libPaths);
                }
            }
            catch { }
        }

        /// <summary>
        /// Decides what the path resolvers do when the target file already exists. None returns the
        /// existing path and Delete removes the file. DeleteOrAddIndex deletes, falling back to a
        /// numbered name when deletion throws, and AddIndex always picks a numbered name. The
        /// numeric values are explicit.
        /// </summary>
        public enum FileExistsAction
        {
            None = 0,
            Delete = 1,
            DeleteOrAddIndex = 2,
            AddIndex = 3
        }
    }
}
