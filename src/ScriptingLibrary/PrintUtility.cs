using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace ScriptingLibrary
{
    public static class PrintUtility
    {
        public enum ImageFileTypes
        {
            PNG,
            JPG//(not currently working)
        }

        /// <summary>
        /// Save a texture to an output file.
        /// </summary>
        /// <param name="Image">The texture to save.</param>
        /// <param name="Filepath">The filepath to save to.</param>
        /// <param name="ImageFileType">The filetype to save as.</param>
        /// <returns>If the file saved.</returns>
        public static bool SaveImageToSpecifiedFile(Texture2D Image, ref string Filepath, ImageFileTypes ImageFileType = ImageFileTypes.PNG)
        {
            // The extension is replaced to match ImageFileType, and the new path goes back through
            // the ref parameter so the caller sees the name actually written.
            Filepath = Path.ChangeExtension(Filepath, ImageFileType == ImageFileTypes.PNG ? ".png" : ".jpg");
            new FileInfo(Filepath).Directory.Create();

            try
            {
                var bytes = Image.EncodeToPNG();
                File.WriteAllBytes(Filepath, bytes);
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError("Exception caught during file save." + Environment.NewLine + ex.ToString());
                // On failure the path is cleared instead of being left pointing at a file that was
                // not written.
                Filepath = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Save a texture into the temporary cache as the specified file.
        /// </summary>
        /// <param name="Image">The texture to save.</param>
        /// <param name="Filepath">The filepath that the file was saved to.</param>
        /// <param name="Filename">The filename to use as the default value. Leave <see cref="string.Empty"/> for an automatic name.</param>
        /// <param name="ImageFileType">The type to save the image as.</param>
        /// <returns>Whether the file was saved.</returns>
        public static bool SaveImageToFile(Texture2D Image, out string Filepath, string Filename = "", ImageFileTypes ImageFileType = ImageFileTypes.PNG)
        {
            // An empty Filename picks a generated, timestamped name; any other name is used as
            // given inside the temporary cache folder.
            Filepath = GetFilePath(Filename != string.Empty ? Filename : GetDefaultFileName(ImageFileType));
            return SaveImageToSpecifiedFile(Image, ref Filepath, ImageFileType);
        }

        /// <summary>
        /// Sends a complete screenshot of your entire screen to Windows/printers/output.
        /// </summary>
        public static void PrintFromScreen(string FileName = null, bool isSilent = false, string PrinterName = null, int SizeMultiplier = 1, Action OnComplete = null)
        {
            CoroutineManager.StartCoroutine(DoPrintFromScreen(FileName, isSilent, PrinterName, SizeMultiplier, OnComplete));
        }
        /// <summary>
        /// Runs as a coroutine because the screenshot file appears only after a later frame, so
        /// printing has to wait across frames.
        /// </summary>
        static IEnumerator DoPrintFromScreen(string FileName, bool isSilent, string PrinterName, int SizeMultiplier, Action OnComplete)
        {
            //Process a screenshot
            if (FileName == null)
            {
                FileName = GetDefaultFileName();
            }
            string filePath = GetFilePath(FileName);

            Debug.Log("Saving Screenshot to File" + Environment.NewLine + filePath);
            // SizeMultiplier scales the capture resolution, e.g. 2 turns a 1920x1080 screen into a
            // 3840x2160 image.
            Application.CaptureScreenshot(filePath, SizeMultiplier);
            //wait for the screenshot to be saved
            while (!File.Exists(filePath))
            {
                // Polls once per frame until the file exists; OnComplete runs only after the print
                // command has been issued.
                yield return null;
            }

            //send the screenshot to the printer
            PrintUsingProcess(new FileInfo(filePath), isSilent, PrinterName);

            OnComplete?.Invoke();
        }

        /// <summary>
        /// Use the process to call the windows printer using the file.
        /// </summary>
        /// <param name="FilePath">The filepath to be printed.</param>
        /// <param name="isSilent">Whether the print window should be hidden.</param>
        /// <param name="PrinterName">The printer to use when printing. Null for default.</param>
        /// <returns>Whether the printing command worked without exception.</returns>
        public static bool PrintUsingProcess(FileInfo FilePath, bool isSilent, string PrinterName)
        {
            try
            {
                var psi = new ProcessStartInfo();
                // The PrintTo verb goes to whatever handler is registered for the file's type, and
                // Arguments names the target printer.
                psi.Verb = "PrintTo";
                if (!String.IsNullOrEmpty(PrinterName))
                {
                    // Quotes are stripped from the name before it is wrapped in quotes, so it
                    // always reaches the handler as one argument.
                    psi.Arguments = "\"" + PrinterName.Replace("\"", string.Empty) + "\"";
                }
                psi.FileName = FilePath.FullName;
                psi.CreateNoWindow = isSilent;
                psi.WindowStyle = isSilent ? ProcessWindowStyle.Minimized : ProcessWindowStyle.Normal;//minimized/normal depending on ishidden
                using (var p = new Process
                {
                    StartInfo = psi,
                    EnableRaisingEvents = true
                })
                {
                    p.Start();
                    // Blocks the caller until the launched process is idle; disposing the Process
                    // afterwards only releases the handle and does not stop the print job.
                    p.WaitForInputIdle();
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
        }

        public static string GetDefaultFileName(ImageFileTypes ImageFileType = ImageFileTypes.PNG)
        {
            // ToFileTime counts 100-nanosecond intervals, so names only repeat when two calls fall
            // within the clock's resolution.
            return "Screenshot - " + DateTime.Now.ToFileTime().ToString() + (ImageFileType == ImageFileTypes.PNG ? ".png" : ".jpg");
        }

        public static string GetFilePath(string FileName)
        {
            return Application.temporaryCachePath + @"\" + FileName;
        }
    }
}
