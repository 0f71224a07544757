using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;

using ICSharpCode.SharpZipLib.Zip;

namespace ralbeVia.Utils.Zip
{
    public class ZipManager
    {
        #region Declarations
        private string _password;
        private bool _usePassword;
        private BackgroundWorker _activeWorker = null;
        #endregion

        #region Imports
        [DllImport("kernel32.dll", EntryPoint = "GetLongPathName")]
        static extern int GetLongPathName(string path, StringBuilder pszPath, int cchPath);
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs a ZipManager-object with password.
        /// No update to parent BackgroundWorker is made
        /// </summary>
        /// <param name="Password">the password for unzipping/zipping</param>
        public ZipManager(string Password)
        {
            _password = Password;
            _usePassword = true;
            // no update of parent BackGroundWorker:
            _activeWorker = null;
        }

        /// <summary>
        /// Constructs a ZipManager-object with password,
        /// BackgroundWorker has to be the parent's Background Worker and
        /// will be updated during the unzip/zipping
        /// </summary>
        /// <param name="Password">the password for unzipping/zipping</param>
        /// <param name="activeWorker">parent's Background Worker</param>
        public ZipManager(string Password, BackgroundWorker activeWorker)
        {
            _password = Password;
            _usePassword = true;
            _activeWorker = activeWorker;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Unzips one File to a stream.
        /// </summary>
        /// <param name="fileToUnzip">the full qualified filename that should be unzipped</param>
        /// <param name="zipFile">the full qualified filename of the zip-file</param>
        public Stream UnzipFileToStream(string fileToUnzip, string zipFile)
        {
            if (!File.Exists(zipFile))
            {
                throw new Exception(string.Format("File {0} not found", zipFile));
            }

            ZipInputStream inStream = new ZipInputStream(File.OpenRead(zipFile));

            if (_usePassword)
            {
                inStream.Password = _password;
            }
            try
            {
                return DecompressFileToStream(fileToUnzip, inStream);
            }
            catch (ZipException ex)
            {
                //catch Wrong-Password Exception!
                if (ex.Message.ToLower().Contains("password") | ex.Message.ToLower().Contains("wrong local header signature"))
                    throw new Exception("No password or wrong password given for unzipping!");
                throw;
            }
            return null;
        }

        private Stream DecompressFileToStream(string fileToUnzip, ZipInputStream zipIn)
        {
            try
            {
                ZipEntry entry;

                // search first in all filenames of archive
                while ((entry = zipIn.GetNextEntry()) != null)
                {
                    // look if no CancellationPending:
                    if (_activeWorker != null && _activeWorker.CancellationPending)
                    {
                        return null;
                    }
                    string fileName = convertBackFromCP437ToDefault(entry.Name);
                    // pay Attention to files in Archive that don't apply to Windows Standards (i.e. Filenames with " in it)
                    if (!fileName.EndsWith("/") && (fileName.ToLower().Contains(fileToUnzip.Replace("\\", "/").ToLower())))
                    {
                        //we have the right file - extract this one only!
                        int dataVolume;
                        // the size is unknown (-1) when it follows the data (data descriptor): read in blocks then
                        long anzahl = entry.Size != -1 ? entry.Size : 1024;
                        byte[] buffer = new byte[anzahl];
                        MemoryStream streamWriter = new MemoryStream(buffer.Length);
                        do
                        {
                            dataVolume = zipIn.Read(buffer, 0, buffer.Length);
                            if (dataVolume > 0)
                            {
                                streamWriter.Write(buffer, 0, dataVolume);
                            }
                        } while (dataVolume > 0);
                        streamWriter.Seek(0, SeekOrigin.Begin);
                        return streamWriter;
                    }
                }
                //no file with this pattern located!!!
                throw new Exception(string.Format("File not found: {0}", fileToUnzip));
            }
            catch (ZipException ex)
            {
                //catch Wrong-Password Exception!
                if (ex.Message.Contains("No password set") | ex.Message.Contains("Invalid password"))
                    throw new Exception("No password or wrong password given for unzipping!");
                throw;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                if (zipIn != null)
                {
                    zipIn.Close();
                }
            }
            return null;
        }


        /// <summary>
        /// Unzips one File. A part of the filename can also be given.
        /// Filename must be unique!!
        /// </summary>
        /// <param name="fileToUnzip">the full qualified filename with path, that should be unzipped - Backslashes are used. Foreslashes are used internally</param>
        /// <param name="zipFile">the full qualified filename of the zip-file</param>
        /// <param name="destinationPath">where to unzip the file</param>
        /// <param name="overwrite">if the file should be overwritten</param>
        public void UnzipFile(IList<string> fileToUnzip, string zipFile, string destinationPath, bool overwrite)
        {
            if (!File.Exists(zipFile))
            {
                throw new Exception(string.Format("File {0} not found", zipFile));
            }
            string destinationPathDirectory = new DirectoryInfo(destinationPath).ToString();

            using (ZipInputStream zipIn = new ZipInputStream(File.OpenRead(zipFile)))
            {
                if (_usePassword)
                {
                    zipIn.Password = _password;
                }
                try
                {
                    DecompressFile(fileToUnzip, destinationPathDirectory, zipIn, overwrite);
                }
                catch (ZipException ex)
                {
                    //catch Wrong-Password Exception!
                    if (ex.Message.ToLower().Contains("password") | ex.Message.ToLower().Contains("wrong local header signature"))
                        throw new Exception("No password or wrong password given for unzipping!");
                    throw;
                }
            }
        }

        private void DecompressFile(IList<string> filesToUnzip, string newPath, ZipInputStream zipIn, bool overwrite)
        {

            if (!string.Equals(newPath.Substring(newPath.Length - 1, 1), "\\"))
            {
                newPath += "\\";
            }
            try
            {
                ZipEntry entry;
                while ((entry = zipIn.GetNextEntry()) != null)
                {
                    string fileName = convertBackFromCP437ToDefault(entry.Name);
                    // pay Attention to files in Archive that don't apply to Windows Standards (i.e. Filenames with " in it)
                    if (!fileName.EndsWith("/"))
                    {
                        bool unzip = false;
                        string usedNewFile;

                        foreach (var fileToUnzip in filesToUnzip)
                        {
                            usedNewFile = fileToUnzip.Replace("\\", "/");
                            if (fileName.ToLower().Contains(usedNewFile.ToLower()))
                            {
                                unzip = true;
                                break;
                            }
                        }
                        if (unzip)
                        {
                            string usedFileName = string.Format("{0}{1}", newPath, fileName.Replace("/", "\\"));
                            if (!IsInsideDirectory(newPath, usedFileName))
                            {
                                throw new Exception(string.Format("Entry {0} lies outside the destination directory", fileName));
                            }
                            if (!new FileInfo(usedFileName).Exists || overwrite)
                            {
                                if (!new DirectoryInfo(new FileInfo(usedFileName).Directory.FullName).Exists)
                                    Directory.CreateDirectory(new FileInfo(usedFileName).Directory.FullName);

                                //ok, we have the right file - write it into
                                using (FileStream streamWriter = File.Create(usedFileName))
                                {
                                    int dataVolume;
                                    // the size is unknown (-1) when it follows the data (data descriptor): read in blocks then
                                    long anzahl = entry.Size != -1 ? entry.Size : 1024;
                                    byte[] buffer = new byte[anzahl];
                                    do
                                    {
                                        dataVolume = zipIn.Read(buffer, 0, buffer.Length);
                                        if (dataVolume > 0)
                                        {
                                            streamWriter.Write(buffer, 0, dataVolume);
                                        }
                                    } while (dataVolume > 0);
                                    streamWriter.Close();
                                }
                            }
                        }
                    }
                }
            }
            catch (ZipException ex)
            {
                //catch Wrong-Password Exception!
                if (ex.Message.Contains("No password set") | ex.Message.Contains("Invalid password"))
                    throw new Exception("No password or wrong password given for unzipping!");
                throw;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                if (zipIn != null)
                {
                    zipIn.Close();
                }
            }
        }

        /// <summary>
        /// unzips a whole archive (all files in it)
        /// </summary>
        /// <param name="zipFile">the full qualified filename of the zip-file</param>
        /// <param name="destinationPath">where to unzip the file</param>
        /// <param name="overwrite">if the file should be overwritten</param>
        public void UnzipArchive(string zipFile, string destinationPath, bool overwrite)
        {
            if (!File.Exists(zipFile))
            {
                throw new Exception(string.Format("File {0} not found", zipFile));
            }
            string destinationPathDirectory = new DirectoryInfo(destinationPath).ToString();

            using (ZipInputStream zipIn = new ZipInputStream(File.OpenRead(zipFile)))
            {
                if (_usePassword)
                {
                    zipIn.Password = _password;
                }
                try
                {
                    DecompressArchive(destinationPathDirectory, zipIn, overwrite);
                }
                catch (ZipException ex)
                {
                    //catch Wrong-Password Exception!
                    if (ex.Message.ToLower().Contains("password") | ex.Message.ToLower().Contains("wrong local header signature"))
                        throw new Exception("No password or wrong password given for unzipping!");
                    throw;
                }
            }
        }

        private void DecompressArchive(string newPath, ZipInputStream zipIn, bool overwrite)
        {
            if (!string.Equals(newPath.Substring(newPath.Length - 1, 1), "\\"))
            {
                newPath += "\\";
            }
            try
            {
                ZipEntry entry;
                while ((entry = zipIn.GetNextEntry()) != null)
                {
                    string fileName = convertBackFromCP437ToDefault(entry.Name);

                    if (fileName.EndsWith("/"))
                    {
                        // DIRECTORY ENTRY
                        string usedFileName = string.Format("{0}{1}", newPath, fileName.Replace("/", "\\"));
                        if (!IsInsideDirectory(newPath, usedFileName))
                        {
                            throw new Exception(string.Format("Entry {0} lies outside the destination directory", fileName));
                        }
                        if (!Directory.Exists(usedFileName))
                        {
                            Directory.CreateDirectory(usedFileName);
                        }
                    }
                    else
                    {
                        // FILE ENTRY
                        string usedFileName = string.Format("{0}{1}", newPath, fileName.Replace("/", "\\"));
                        if (!IsInsideDirectory(newPath, usedFileName))
                        {
                            throw new Exception(string.Format("Entry {0} lies outside the destination directory", fileName));
                        }

                        if (!Directory.Exists(Path.GetDirectoryName(usedFileName)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(usedFileName));
                        }

                        if (!new FileInfo(usedFileName).Exists || overwrite)
                        {

                            //ok, we have the right file - write it into
                            using (FileStream streamWriter = File.Create(usedFileName))
                            {
                                int dataVolume;
                                // the size is unknown (-1) when it follows the data (data descriptor): read in blocks then
                                long anzahl = entry.Size != -1 ? entry.Size : 1024;
                                byte[] buffer = new byte[anzahl];
                                do
                                {
                                    dataVolume = zipIn.Read(buffer, 0, buffer.Length);
                                    if (dataVolume > 0)
                                    {
                                        streamWriter.Write(buffer, 0, dataVolume);
                                    }
                                } while (dataVolume > 0);
                                streamWriter.Close();
                            }
                        }
                    }
                }
            }
            catch (ZipException ex)
            {
                //catch Wrong-Password Exception!
                if (ex.Message.Contains("No password set") | ex.Message.Contains("Invalid password"))
                    throw new Exception("No password or wrong password given for unzipping!");
                throw;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                if (zipIn != null)
                {
                    zipIn.Close();
                }
            }
        }

        /// <summary>
        /// creates a zipfile containing streams
        /// </summary>
        /// <param name="basePath">the base path (i.e.: c:\windows\) - no directories will be made bove this directory</param>
        /// <param name="memsFilesList">the dictionary pair of files and the corresponding memory streams
        /// (if MemoryStream is null or empty, the file will be read from Filesystem)
        /// </param>
        /// <param name="zipFileName">the complete qualified name of the zip-file</param>
        public void ZipStream(string basePath, Dictionary<string, MemoryStream> memsFilesList, string zipFileName)
        {
            int intCompressionLevel = 9;
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(File.Create(zipFileName)))
            {
                try
                {
                    zipOutputStream.SetLevel(intCompressionLevel);
                    if (_usePassword)
                    {
                        zipOutputStream.Password = _password;
                    }
                    zipOutputStream.SetLevel(intCompressionLevel);

                    if (memsFilesList.Count != 0)
                    {

                        Dictionary<int, string> directoryList = new Dictionary<int, string>();
                        int directoryCounter = 0;

                        // write all files to zip-file:
                        foreach (KeyValuePair<string, MemoryStream> pair in memsFilesList)
                        {
                            //get directory from actual file:
                            string entryFilePath = pair.Key;
                            DirectoryInfo singleSubDirectory = new FileInfo(entryFilePath).Directory;

                            //build all directories above, up to the base path (a file outside it gets none)
                            if (IsInsideDirectory(basePath, singleSubDirectory.FullName))
                            {
                                IList<string> directories = BuildDirectoryList(basePath, singleSubDirectory);
                                for (int i = directories.Count; i > 0; i--)
                                {
                                    string singleDirectory = directories[i - 1];
                                    if (!directoryList.ContainsValue(singleDirectory))
                                    {
                                        directoryList.Add(directoryCounter++, singleDirectory);
                                        singleDirectory = singleDirectory.Replace("\\", "/").Remove(0, 1) + "/";

                                        ZipEntry zipEntryD = new ZipEntry(convertFromDefaultToCP437(singleDirectory));
                                        zipOutputStream.PutNextEntry(zipEntryD);
                                    }
                                }
                            }

                            // read complete file into stream and add it to zip:
                            string entryFileBasePath = entryFilePath.Replace(basePath + "\\", "");
                            string entryFileBasePathUsed = entryFileBasePath.Replace("\\", "/");
                            ZipEntry zipEntry = new ZipEntry(convertFromDefaultToCP437(entryFileBasePathUsed));
                            zipOutputStream.PutNextEntry(zipEntry);

                            if (pair.Value == null)
                            {
                                ReadFromFilesystem(pair, zipOutputStream);
                            }
                            else
                            {
                                ReadFromMemorystream(pair, zipOutputStream);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
                finally
                {
                    if (zipOutputStream != null)
                    {
                        zipOutputStream.CloseEntry();
                        zipOutputStream.Flush();
                        zipOutputStream.Finish();
                        zipOutputStream.Close();
                    }
                }
            }
        }

        private static void ReadFromMemorystream(KeyValuePair<string, MemoryStream> pair, ZipOutputStream zipOutputStream)
        {
            using (MemoryStream inputStream = pair.Value)
            {
                if (inputStream.Position != 0)
                    inputStream.Seek(0, SeekOrigin.Begin);

                byte[] buffer = new byte[1024];

                int anzahl = 0;
                if (inputStream.Length == 0)
                {
                    zipOutputStream.Write(buffer, 0, anzahl);
                }
                while ((anzahl = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    zipOutputStream.Write(buffer, 0, anzahl);
                }
                inputStream.Close();
            }
        }

        private static void ReadFromFilesystem(KeyValuePair<string, MemoryStream> pair, ZipOutputStream zipOutputStream)
        {
            using (FileStream inputStream = File.OpenRead(pair.Key))
            {

                byte[] buffer = new byte[1024];

                int anzahl = 0;
                if (inputStream.Length == 0)
                {
                    zipOutputStream.Write(buffer, 0, anzahl);
                }
                while ((anzahl = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    zipOutputStream.Write(buffer, 0, anzahl);
                }
                inputStream.Close();
            }
        }

        /// <summary>
        /// the preferred method to archive files to zip-archive
        /// the filename should be lining but is already given
        /// filenames beneath the basepath (should be the includer-directory) will be zipped with full pathname!
        /// if file has no base path -> full path will be made and in zip there's no directory!
        /// </summary>
        /// <param name="basePath">base path to the files allways used in zip-file</param>
        /// <param name="filesToZip">a list with filepattern of the files that should be zipped in zip-archive, 
        /// files beneath the base path will be written with complete pathname
        /// files above the basepath will be written without any path!</param>
        /// <param name="zipFileName">name of the zip-archive (full pathname)</param>
        public void ZipArchive(string basePath, IList<string> filesToZip, string zipFileName)
        {
            ZipArchive(basePath, filesToZip, zipFileName, _password, 9, true);
        }

        /// <summary>
        /// the preferred method to archive files to zip-archive
        /// the filename should be lining but is already given
        /// filenames beneath the basepath (should be the includer-directory) will be zipped with full pathname!
        /// if file has no base path -> full path will be made and in zip there's no directory!
        /// </summary>
        /// <param name="basePath">base path to the files allways used in zip-file</param>
        /// <param name="filesToZip">a list with filepattern of the files that should be zipped in zip-archive, 
        /// files beneath the base path will be written with complete pathname
        /// files above the basepath will be written without any path!</param>
        /// <param name="zipFileName">name of the zip-archive (full pathname)</param>
        /// <param name="password">password for access the zip-archive, use empty string if no password should be used</param>
        /// <param name="compressionLevel">the compression level use one of 0 (fastes) and 9 (smallest file) values,
        /// with default: 9</param>
        /// <param name="preservePath">sets the system to indicate that the stored files should saved with pathnames (full path), 
        /// not only with filename</param>
        public void ZipArchive(string basePath, IList<string> filesToZip, string zipFileName, string password, int compressionLevel, bool preservePath)
        {
            if (compressionLevel < 0 || compressionLevel > 9)
            {
                throw new ArgumentException("Zip-compressionLevel only allowed from 0 to 9");
            }
            using (Stream outputStream = File.Create(zipFileName))
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(outputStream))
            {
                try
                {
                    zipOutputStream.SetLevel(compressionLevel);
                    if (_usePassword)
                    {
                        zipOutputStream.Password = password;
                    }
                    zipOutputStream.SetLevel(compressionLevel);

                    if (filesToZip.Count != 0)
                    {

                        Dictionary<int, string> directoryList = new Dictionary<int, string>();
                        int directoryCounter = 0;

                        // write all files to zip-file:
                        foreach (string singleFile in filesToZip)
                        {
                            //get directory from actual file:
                            DirectoryInfo singleSubDirectory = new FileInfo(singleFile).Directory;

                            //build all directories above, up to the base path (a file outside it gets none)
                            if (preservePath && IsInsideDirectory(basePath, singleSubDirectory.FullName))
                            {
                                IList<string> directories = BuildDirectoryList(basePath, singleSubDirectory);
                                for (int i = directories.Count; i > 0; i--)
                                {
                                    string singleDirectory = directories[i - 1];
                                    if (!directoryList.ContainsValue(singleDirectory))
                                    {
                                        directoryList.Add(directoryCounter++, singleDirectory);
                                        singleDirectory = singleDirectory.Replace("\\", "/").Remove(0, 1) + "/";

                                        ZipEntry zipEntryD = new ZipEntry(convertFromDefaultToCP437(singleDirectory));
                                        zipOutputStream.PutNextEntry(zipEntryD);
                                    }
                                }
                            }

                            // read complete file into stream and add it to zip:
                            string singleFileBasePath = preservePath ? singleFile.Replace(basePath + "\\", "") : new FileInfo(singleFile).Name;
                            string singleFileBasePathUsed = singleFileBasePath.Replace("\\", "/");
                            ZipEntry zipEntry = new ZipEntry(convertFromDefaultToCP437(singleFileBasePathUsed));
                            zipOutputStream.PutNextEntry(zipEntry);
                            using (FileStream inputStream = File.OpenRead(singleFile))
                            {

                                byte[] buffer = new byte[1024];

                                int anzahl = 0;
                                if (inputStream.Length == 0)
                                {
                                    zipOutputStream.Write(buffer, 0, anzahl);
                                }
                                while ((anzahl = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    zipOutputStream.Write(buffer, 0, anzahl);
                                }
                                inputStream.Close();
                            }
                        }
                    }
                }
                finally
                {
                    zipOutputStream.CloseEntry();
                    zipOutputStream.Flush();
                    zipOutputStream.Finish();
                    zipOutputStream.Close();
                }
            }
        }

        /// <summary>
        /// creates zip-archive with all files using (zip-archive - compression)
        /// complete path is used
        /// </summary>
        /// <param name="sourceFiles">a list of files that should be zipped</param>
        /// <param name="zipFileName">the zip-archive filename with full pathname</param>
        /// <param name="compressionLevel">the compression level 0 to 9 used for zip
        /// 0 -> no compression
        /// 9 -> full compression
        /// </param>
        public void ZipFileListToZipfile(IList<string> sourceFiles, string zipFileName, int compressionLevel)
        {
            if (compressionLevel < 0 || compressionLevel > 9)
            {
                throw new ArgumentException("Zip-compressionLevel only allowed from 0 to 9");
            }

            using (Stream outputStream = File.Create(zipFileName))
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(outputStream))
            {
                try
                {
                    zipOutputStream.SetLevel(compressionLevel);
                    if (_usePassword)
                    {
                        zipOutputStream.Password = _password;
                    }
                    zipOutputStream.SetLevel(compressionLevel);

                    if (sourceFiles.Count != 0)
                    {

                        // write all files to zip-file:
                        foreach (string singleFile in sourceFiles)
                        {
                            // read complete file into stream and add it to zip:
                            string singleFileBasePath = new FileInfo(singleFile).Name;
                            ZipEntry zipEntry = new ZipEntry(convertFromDefaultToCP437(singleFileBasePath));
                            zipOutputStream.PutNextEntry(zipEntry);
                            using (FileStream inputStream = File.OpenRead(singleFile))
                            {

                                byte[] buffer = new byte[1024];

                                int anzahl = 0;
                                if (inputStream.Length == 0)
                                {
                                    zipOutputStream.Write(buffer, 0, anzahl);
                                }
                                while ((anzahl = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    zipOutputStream.Write(buffer, 0, anzahl);
                                }
                                inputStream.Close();
                            }
                        }
                    }
                }
                finally
                {
                    if (zipOutputStream != null)
                    {
                        zipOutputStream.CloseEntry();
                        zipOutputStream.Flush();
                        zipOutputStream.Finish();
                        zipOutputStream.Close();
                    }
                }
            }
        }

        #region private Methods
        private IList<string> BuildDirectoryList(string basePath, DirectoryInfo filepathDI)
        {
            string use_this_path = GetProperFilePathCapitalization(basePath);
            DirectoryInfo use_this_file_di = new DirectoryInfo(GetProperFilePathCapitalization(filepathDI.FullName));

            IList<string> directoryList = new List<string>();

            //add the first subdirectory
            string thisDir = use_this_file_di.FullName.Replace(use_this_path, "");
            directoryList.Add(thisDir);

            DirectoryInfo parentDirectory = new DirectoryInfo(use_this_file_di.Parent.FullName);
            while (parentDirectory.FullName != use_this_path)
            {
                directoryList.Add(parentDirectory.FullName.Replace(use_this_path, ""));
                parentDirectory = new DirectoryInfo(parentDirectory.Parent.FullName);
            }
            return directoryList;
        }

        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            string fullBase = Path.GetFullPath(baseDirectory);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private static string GetProperFilePathCapitalization(string filename)
        {
            StringBuilder sb = new StringBuilder(260);
            int nSize = GetLongPathName(filename, sb, sb.Capacity);
            if (nSize > sb.Capacity)
            {
                sb.Capacity = nSize;
                nSize = GetLongPathName(filename, sb, sb.Capacity);
            }

            if (nSize == 0)
            {
                throw new Win32Exception("GetLongPathName");
            }

            return sb.ToString();
        }

        private string convertBackFromCP437ToDefault(string text)
        {
            //Read bytes in CP437
            byte[] bytes = Encoding.Default.GetBytes(text);
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                stream.Read(bytes, 0, bytes.Length);
                stream.Seek(0, SeekOrigin.Begin);

                // Create a String builder, and create a string from the stream...
                using (StreamReader streamReader = new StreamReader(stream, Encoding.GetEncoding(437)))
                {
                    //.. and convert the CP437 to Default String
                    string textDefaultEncoded = streamReader.ReadToEnd();
                    streamReader.Close();
                    return textDefaultEncoded;
                }
            }
        }

        private string convertFromDefaultToCP437(string text)
        {
            byte[] bytes = Encoding.GetEncoding(437).GetBytes(text);
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                stream.Read(bytes, 0, bytes.Length);
                stream.Seek(0, SeekOrigin.Begin);

                // Create a String builder, and create a string from the stream...
                using (StreamReader streamReader = new StreamReader(stream, Encoding.Default))
                {
                    //.. and convert the CP437 to Default String
                    string textDefaultEncoded = streamReader.ReadToEnd();
                    streamReader.Close();
                    return textDefaultEncoded;
                }
            }
        }

        public MemoryStream CreateMemorystreamfromFile(string filename)
        {
            Stream inputStream = File.OpenRead(filename);

            // inputstream to memorystream
            byte[] buffer = new byte[1024];
            int anzahl = 0;
            MemoryStream memoryStream = new MemoryStream((int)inputStream.Length);
            if (inputStream.Length == 0)
            {
                memoryStream.Write(buffer, 0, anzahl);
            }
            while ((anzahl = inputStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                memoryStream.Write(buffer, 0, anzahl);
            }
            inputStream.Close();
            memoryStream.Seek(0, SeekOrigin.Begin);

            return memoryStream;
        }

        #endregion
        #region public methods for search

        /// <summary>
        /// returns a list of files for the archive with this pattern
        /// </summary>
        /// <param name="zipFile">the archive</param>
        /// <param name="filepattern">filepattern that is searched (use wildcards * and ?)</param>
        /// <returns>a list of filesnames with backslashes (\) for pathnames</returns>
        public IList<string> GetFilesInZip(string zipFile, string filepattern)
        {
            IList<string> fileList = new List<string>();

            if (!File.Exists(zipFile))
            {
                throw new Exception(string.Format("File {0} not found", zipFile));
            }

            using (ZipInputStream zipIn = new ZipInputStream(File.OpenRead(zipFile)))
            {
                if (_usePassword)
                {
                    zipIn.Password = _password;
                }
                try
                {
                    fileList = SearchInArchive(zipIn, filepattern);
                }
                catch (ZipException ex)
                {
                    //catch Wrong-Password Exception!
                    if (ex.Message.ToLower().Contains("password") | ex.Message.ToLower().Contains("wrong local header signature"))
                        throw new Exception("No password or wrong password given for unzipping!");
                    throw;
                }
                return fileList;
            }
        }

        private IList<string> SearchInArchive(ZipInputStream zipIn, string filepattern)
        {
            IList<string> results = new List<string>();
            try
            {
                Wildcard wildcardPattern = new Wildcard(filepattern, RegexOptions.IgnoreCase);

                ZipEntry entry;
                while ((entry = zipIn.GetNextEntry()) != null)
                {
                    string fileName = convertBackFromCP437ToDefault(entry.Name);
                    if (!fileName.EndsWith("/"))
                    {
                        string usedFileName = fileName.Replace("/", "\\");
                        if (wildcardPattern.IsMatch(usedFileName))
                            results.Add(usedFileName);
                    }
                }
            }
            catch (ZipException ex)
            {
                //catch Wrong-Password Exception!
                if (ex.Message.Contains("No password set") | ex.Message.Contains("Invalid password"))
                    throw new Exception("No password or wrong password given for unzipping!");
                throw;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                if (zipIn != null)
                {
                    zipIn.Close();
                }
            }
            return results;
        }


        #endregion
        #endregion
    }
}
