using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;

namespace NortaZo.TC.Storage
{
  
    /// <summary>
    /// ZipUnzip class for Compress and UnCompress files and directories
    /// </summary>
    public class FastZip
    {
        #region Class Methods
        /// <summary>
        /// Creating Zip from directory. Empty folders will not be zipped
        /// </summary>
        /// <param name="zipFileName">Target zip file name. For example "c:\temp\a.zip"</param>
        /// <param name="sourceDirectory">Directory to be zipped. For example: "c:\temp1"</param>
        /// <param name="recurse">Zip recursively?</param>
        /// <param name="fileFilter">"*.BIN"</param>
        public static void CreateZip(string zipFileName, string sourceDirectory, bool recurse, string fileFilter)
        {
            // Directory does not exists?
            if (Directory.Exists(System.IO.Path.GetDirectoryName(zipFileName)) == false)
            {
                // The check is on the folder part of zipFileName, so the target folder must
                // already exist; this method never creates it.
                throw new Exception("ZipUnzip.Compress(): Filepath does not exists, " + System.IO.Path.GetDirectoryName(zipFileName));
            }
            // sourceDirectory may name either a single file or a directory; anything else is
            // rejected before the library is loaded.
            if (File.Exists(sourceDirectory) == false && Directory.Exists(sourceDirectory) == false)
            {
                throw new Exception("FastZip.CreateZip(): Source does not exists, " + sourceDirectory);
            }

            //Dynamically load the SharpZipLib dll and its required method
            string dllPath = System.AppDomain.CurrentDomain.BaseDirectory;
            // The zip library is loaded by file name from the application base directory at run
            // time, so that assembly must ship next to the executable.
            string path = dllPath + "ICSharpCode.SharpZipLib.New.dll";
            // There is no existence check here, unlike ExtractZip, so a missing library surfaces
            // as the exception thrown by Assembly.LoadFile.
            Assembly a = Assembly.LoadFile(path);

            Type c = a.GetType("ICSharpCode.SharpZipLib.Zip.FastZip");
            object o = a.CreateInstance("ICSharpCode.SharpZipLib.Zip.FastZip");

            object[] p = new object[4];

            // The types array takes its length, 4, from this first p; both branches below build
            // four-element arrays, so the lengths stay in step.
            Type[] types = new Type[p.Length];
            // For Single File
            if (File.Exists(sourceDirectory))
            {
                // A single file is zipped by using its folder as the source, no recursion, and its
                // file name as the filter. For example, "c:\temp1\a.bin" gives source "c:\temp1"
                // and filter "a.bin".
                p = new object[] { zipFileName, System.IO.Path.GetDirectoryName(sourceDirectory), false, System.IO.Path.GetFileName(sourceDirectory) };
                for (int i = 0; i < types.Length; i++)
                {
                    types[i] = p[i].GetType();
                }
            }
            else
            {
                p = new object[] { zipFileName, sourceDirectory, recurse, fileFilter };
                // The argument types must be exactly string, string, bool, string for GetMethod to
                // pick the matching overload. A null fileFilter throws here at GetType.
                for (int i = 0; i < types.Length; i++)
                {
                    types[i] = p[i].GetType();
                }
            }

            // GetMethod returns null when no overload matches these exact runtime types, and the
            // Invoke call then throws NullReferenceException.
            MethodInfo Extract = c.GetMethod("CreateZip", types);
            // Exceptions raised inside the library arrive wrapped in TargetInvocationException.
            Extract.Invoke(o, p);
        }

        /// <summary>
        /// Extracting Zip file to target directory
        /// </summary>
        /// <param name="zipFileName">Zip file name. e.g. 'D:\Temp\MINI_BIN.cab'</param>
        /// <param name="targetDirectory">Output directory. e.g 'D:\Temp'</param>
        public static void ExtractZip(string zipFileName, string targetDirectory)
        {
            //Code to extract zip file using SharpZipLib.new.dll

            //Dynamically load the SharpZipLib dll and its required method
            string dllPath = System.AppDomain.CurrentDomain.BaseDirectory;
            string path = dllPath + "ICSharpCode.SharpZipLib.New.dll";
            // Checking first makes a missing library fail with a message that names the searched
            // path.
            if (!File.Exists(path))
            {
                throw new Exception("FastZip.ExtractZip(): " + path + " not found");
            }
            Assembly a = Assembly.LoadFile(path);

            Type c = a.GetType("ICSharpCode.SharpZipLib.Zip.FastZip");
            object o = a.CreateInstance("ICSharpCode.SharpZipLib.Zip.FastZip");

            object[] p = new object[3];

            Type[] types = new Type[p.Length];
            // The third argument is the file filter of the three-string overload. Passing an empty
            // filter selects every entry.
            p = new object[] { zipFileName, targetDirectory, string.Empty };
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = p[i].GetType();
            }

            MethodInfo e = c.GetMethod("ExtractZip", types);
            e.Invoke(o, p);
        }

        /// <summary>
        /// Extracting a specified file in the archive
        /// </summary>
        /// <param name="zipFileName">Full name of the archive</param>
        /// <param name="fileName">The file to be extract</param>
        /// <param name="targetFolder">Extract destination folder</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>Return success or failure</returns>
        public static bool GetFileFromZip(string zipFileName, string fileName, string targetFolder, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Create a temporary folder
            var tempPath = string.Empty;
            try
            {
                // Each call gets a fresh GUID-named folder and retries on a collision, so
                // extraction starts empty and the folder can be deleted as a whole afterwards.
                tempPath = Path.GetTempPath() + Guid.NewGuid().ToString();
                while (Directory.Exists(tempPath))
                {
                    tempPath = Path.GetTempPath() + Guid.NewGuid().ToString();
                }
                Directory.CreateDirectory(tempPath);
                // Extract the archive to the temporary folder
                ExtractZip(zipFileName, tempPath);
                // Check if the archive contains the specified file
                var files = new List<string>(Directory.GetFiles(tempPath));
                // Directory.GetFiles lists only the top level, and Contains is an exact,
                // case-sensitive string match. fileName must therefore name an entry at the
                // archive root, spelled as stored.
                var specifiedFile = Path.Combine(tempPath, fileName);
                if (!files.Contains(specifiedFile))
                {
                    errorMessage = "The archive does not contain a file named '" + fileName + "'";
                    return false;
                }
                // Make sure the destination folder is existed
                if (!Directory.Exists(targetFolder))
                {
                    // CreateDirectory also creates any missing parent folders.
                    Directory.CreateDirectory(targetFolder);
                }
                //Copy the file to the destination
                File.Copy(specifiedFile, Path.Combine(targetFolder, fileName), true);
            }
            catch (Exception ex)
            {
                // Every failure, including a missing library or an extraction error, becomes false
                // with the full exception text.
                errorMessage = ex.ToString();
                return false;
            }
            finally
            {
                //Delete the temporary folder
                if (Directory.Exists(tempPath))
                {
                    // This runs on every way out, including the early false return, so the
                    // extracted copy is removed after the call.
                    Directory.Delete(tempPath, true);
                }
            }
            return true;
        }

        #endregion Class Methods
    }
}
