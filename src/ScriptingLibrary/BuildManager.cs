/*
 * Runs a one-shot update check against a server and, if a patch is offered and accepted, downloads
 * it, writes it next to the application's data folder, launches it and exits the game.
 * CheckForUpdate starts the DoUpdateCheck coroutine only from the Unchecked state. That coroutine
 * posts the version, parses the delimited reply in GetFileInfo, waits in DoWaitForUpdate until
 * other code sets UserChoice, and runs DoUpdate on acceptance. Progress is published through
 * UpdateStatus and UpdateDownloadPercent, whose setters raise the deduplicated status and percent
 * events only when the value actually changes.
 */
using UnityEngine;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Debug = UnityEngine.Debug;

namespace ScriptingLibrary
{
    /// <summary>
    /// Handles the updating of the application.
    /// 
    /// Alter the PHP script on remote and the fields to implement your own updater.
    /// Patch URL can be anything that returns a raw ByteArray.
    /// </summary>
    public class BuildManager : Singleton<BuildManager>
    {
        #region Paramters
        //Update Variables
        /// <summary>The types of update responses that can be recieved or sent.</summary>
        public enum UpdateStates
        {
            /// <summary>
            /// Description attributes give each state a readable label; the code itself compares
            /// and raises the enum values.
            /// </summary>
            [Description("Unchecked"          )] Unchecked,
            [Description("Not Able to Connect")] NotAbleToConnect,
            [Description("File Error"         )] FileError,
            [Description("Connection Failure" )] ConnectionFailure,
            [Description("File Not Found"     )] FileNotFound,
            [Description("Up to Date"         )] UpToDate,
            [Description("Checking"           )] Checking,
            [Description("Waiting on User"    )] WaitingOnUser,
            [Description("User Cancelled"     )] UserCancelled,
            [Description("Downloading"        )] Downloading,
            [Description("Waiting for Install")] WaitingForInstall,
            [Description("Updating"           )] Updating,
            [Description("Updater Disabled"   )] Disabled
        }

        /// <summary>Is a handler to a method triggered when the status of the updater changes.</summary>
        public delegate void UpdateStatusHandler(UpdateStates Status);
        /// <summary>Is a handler to a method triggered when the download progress value.</summary>
        public delegate void UpdateDownloadPercentHandler(float Percent);

        //Constants
        public const string PROJECT_NAME = "";                                             //Project Name                                                     (Version Info)
        public const string VERSION_NUMBER = "";                                           //Version Number                                                   (Version Info)
        public const string VERSION_NAME = "";                                             //Version Title                                                    (Version Info)
        /// <summary>
        /// Initialize picks Unchecked or Disabled from this flag, and only Unchecked lets
        /// CheckForUpdate start a check.
        /// </summary>
        public const bool IS_CHECKING_FOR_UPDATE = false;                                  //If we even check.
        /// <summary>
        /// DoUpdateCheck posts a form containing a version field to this address.
        /// </summary>
        public const string UPDATE_URL = "";                                               //The URL to query to see if updates need to be grabbed            (Update Checking)

        //Constants
        public const string DELIMITER = "~";               //Used to seperate string values returned from queries
        /// <summary>
        /// DoUpdateCheck compares the whole reply text against these two strings, mapping them to
        /// ConnectionFailure and FileError respectively.
        /// </summary>
        public const string CONNECTION_FAILURE = "Failure to connect.";
        public const string INVALID_QUERY = "Invalid query.";
        #endregion

        #region Events and Callers
        //Update Checks
        internal UpdateStatusHandler UpdateStatusCaller;
        /// <summary>
        /// Backing delegates for the two events below; the UpdateStatus and UpdateDownloadPercent
        /// setters invoke them.
        /// </summary>
        internal UpdateDownloadPercentHandler UpdateDownloadPercentCaller;
        /// <summary>Occurs when the updater status changes.</summary>
        public event UpdateStatusHandler UpdateStatusEvent
        {
            add
            {
                // A handler already in the invocation list is not added again, so subscribing
                // twice still gives one call per change. Removal has no guard; removing an absent
                // handler leaves the list unchanged.
                if (UpdateStatusCaller == null || !UpdateStatusCaller.GetInvocationList().Contains(value))
                    UpdateStatusCaller += value;
            }
            remove { UpdateStatusCaller -= value; }
        }
        /// <summary>Occurs when the download percent is modified.</summary>
        public event UpdateDownloadPercentHandler UpdateDownloadPercentEvent
        {
            add
            {
                // Same duplicate guard as the status event.
                if (UpdateDownloadPercentCaller == null || !UpdateDownloadPercentCaller.GetInvocationList().Contains(value))
                    UpdateDownloadPercentCaller += value;
            }
            remove { UpdateDownloadPercentCaller -= value; }
        }
        #endregion

        #region Serialized Field and Properties
        //Update Parameters
        [SerializeField][ReadOnly] private UpdateStates _UpdateStatus;  //The status of the current update
        private float _UpdateDownloadPercent;
        #endregion

        #region Public Properties and Values
        /// <summary>The choice of the user on the update (null until the user decides).</summary>
        [System.NonSerialized]
        public bool? UserChoice;
        /// <summary>The status of the update.</summary>
        public UpdateStates UpdateStatus
        {
            get { return _UpdateStatus; }
            // Listeners fire only on a real change, so assigning the same status twice raises a
            // single event.
            private set
            {
                //Make sure the value actually changed
                if (_UpdateStatus != value)
                {
                    _UpdateStatus = value;

                    if (UpdateStatusCaller != null)
                        UpdateStatusCaller(value);
                }
            }
        }
        /// <summary>The overall number of bytes the update is.</summary>
        public int UpdateDownloadTotal { get; private set; }
        /// <summary>The amount of the download you currently have (as a percent between 0.0->1.0).</summary>
        public float UpdateDownloadPercent
        {
            get { return _UpdateDownloadPercent; }
            private set
            {
                //Make sure the value actually changed
                if (_UpdateDownloadPercent != value)
                {
                    _UpdateDownloadPercent = value;
                    // The byte count is derived from the percent, so 0.25 of a 4000-byte total
                    // gives 1000. It depends on UpdateDownloadTotal having been parsed already by
                    // GetFileInfo.
                    UpdateDownloadProgress = (int)(value * UpdateDownloadTotal);

                    if (UpdateDownloadPercentCaller != null)
                        UpdateDownloadPercentCaller(value);
                }
            }
        }
        /// <summary>The amount of the download you currently have.</summary>
        public int UpdateDownloadProgress { get; private set; }
        /// <summary>If you must update before you can continue playing.</summary>
        public bool isRequired { get; private set; }
        /// <summary>The version number of the patch.</summary>
        public string PatchVersion { get; private set; }
        /// <summary>The patch zip address (must be a direct download link).</summary>
        public string PatchURL { get; private set; }
        //These are captured as the website is using PHP; else it would return a raw link thus avoiding this method
        //But we also can keep all documentation/comments in one file for when the updater is accessed
        #endregion

        #region Initialization & Cleanup
        /// <summary>Performs the setup for the singleton.</summary>
        internal override void Initialize()
        {
            // The backing field starts as Unchecked, the first enum value, so choosing Unchecked
            // here raises no event, while choosing Disabled does.
            UpdateStatus = IS_CHECKING_FOR_UPDATE ? UpdateStates.Unchecked : UpdateStates.Disabled;
        }
        #endregion

        #region Update Check
        /// <summary>Checks if there is a new update.</summary>
        public void CheckForUpdate()
        {
            //Check if we are "Unchecked"
            if (UpdateStatus == UpdateStates.Unchecked)
                StartCoroutine(DoUpdateCheck());
        }
        /// <summary>Checks if there is a new update.</summary>
        private IEnumerator DoUpdateCheck()
        {
            // Leaving Unchecked at once makes any further CheckForUpdate call do nothing while
            // this check runs or after it ends.
            UpdateStatus = UpdateStates.Checking;

            //Setup the contacting parameters
            WWWForm updateForm = new WWWForm();

            //Like, add additional units or checks if you need it to verify in a more complex way
            //Then use updateForm.AddField(param, value); here
            updateForm.AddField("version", VERSION_NUMBER); 

            //Actual connection
            WWW updateChecker = new WWW(UPDATE_URL, updateForm);

            //Wait for the response
            yield return updateChecker; 

            //If there is a connection error, break
            if (!string.IsNullOrEmpty(updateChecker.error))
            {
                // Transport errors end the check with NotAbleToConnect, and the check is not
                // retried.
                UpdateStatus = UpdateStates.NotAbleToConnect;
                Debug.LogError("Error when checking for update, cancelling." + System.Environment.NewLine + updateChecker.error);
                yield break;
            }

            //Get the response from the server
            string response = updateChecker.text;

            //Check if it responded wrong
            if (response == CONNECTION_FAILURE)
            {
                // A server-reported connection failure and an invalid query each stop the check
                // with their own status.
                UpdateStatus = UpdateStates.ConnectionFailure;
                Debug.Log("Error when checking for update, cancelling." + System.Environment.NewLine + response);
                yield break;
            }
            else if (response == INVALID_QUERY)
            {
                UpdateStatus = UpdateStates.FileError;
                Debug.Log("Query was invalid, cancelling." + System.Environment.NewLine + response);
                yield break;
            }
            else if (response == string.Empty)
            {
                // An empty reply means the server offers no patch for this version.
                UpdateStatus = UpdateStates.UpToDate;
                Debug.Log("Matching version on server has no patch URL, application must be up to date.");
                yield break;
            }
            else if (!GetFileInfo(response))
            {
                // A false result covers any reply that does not follow the flag, version, size and
                // address layout, including a size that is not numeric.
                UpdateStatus = UpdateStates.FileNotFound;
                Debug.Log("Parsing PHP response failed, cancelling." + System.Environment.NewLine + response);
                yield break;
            }


            //Query for update
            if (PatchURL == string.Empty)
            {
                UpdateStatus = UpdateStates.FileError;
                Debug.Log("No URL was returned, cancelling." + System.Environment.NewLine + response);
            }
            else
            {
                //Wait for the YesNo method to activate, when we get a choice begin for-real update
                yield return StartCoroutine(DoWaitForUpdate());

                //User cancelled
                if (!UserChoice.Value)
                {
                    // UserChoice has a value here, because DoWaitForUpdate only finishes once it
                    // is set.
                    UpdateStatus = UpdateStates.UserCancelled;

                    //Quit
                    if (isRequired)
                    {
                        //Fail
                        Debug.LogError("User cancelled mandatory update, quitting game.");
                        // A declined required patch ends the game; a declined optional patch only
                        // logs a warning and lets play continue.
                        SceneManager.Instance.ExitGame(false);
                        yield break;
                    }
                    else
                        Debug.LogWarning("User cancelled update.");
                }
                else
                    yield return StartCoroutine(DoUpdate(PatchURL));
            }

            yield break;
        }
        /// <summary>Waits until the UserChoice is modified.</summary>
        private IEnumerator DoWaitForUpdate()
        {
            // The log line reports the size through DisplayManager.GetBytesFormatted, using the
            // byte total from the reply.
            UpdateStatus = UpdateStates.WaitingOnUser;

            //Wait for user confirm
            Debug.LogWarning("Update " + ((isRequired) ? "required" : "recommended") + " to v" + PatchVersion + ", Size: " + DisplayManager.GetBytesFormatted(UpdateDownloadTotal) + "." + System.Environment.NewLine +
                                        "Downloading from: " + PatchURL);

            // Polls once per frame until other code assigns UserChoice. It is never cleared here,
            // so a choice made before this point is used immediately.
            while (!UserChoice.HasValue)
                yield return null;
        }
        #endregion

        #region Update
        /// <summary>Starts the download of an update.</summary>
        /// <param name="URL">The URL to the file on the server.</param>
        private IEnumerator DoUpdate(string URL)
        {
            // Downloading is raised before the one-frame wait below, so listeners see the new
            // status before the request begins.
            UpdateStatus = UpdateStates.Downloading;

            Debug.Log("Starting download @" + Time.unscaledTime.ToString("F2"));
            yield return null;

            //Download the update the raw bytes
            WWW updaterDownload = new WWW(URL);

            //Wait until ready
            while (!updaterDownload.isDone)
            {
                // Progress is sampled once per frame while the request runs, and each distinct
                // value raises the percent event.
                UpdateDownloadPercent = updaterDownload.progress;
                yield return null;
            }

            //Check if there was an error
            if (!string.IsNullOrEmpty(updaterDownload.error))
            {
                // A failed download stops here with FileError, before anything is written to disk.
                UpdateStatus = UpdateStates.FileError;
                Debug.LogError("No patch file found (invalid URL), cancelling." + System.Environment.NewLine + updaterDownload.error);
                yield break;
            }

            // The status moves to WaitingForInstall before the file write and launch.
            UpdateStatus = UpdateStates.WaitingForInstall;

            //Write the updater out
            string filename = Directory.GetParent(Application.dataPath) + "/" + Path.GetFileName(URL);     //Path we are storing it on
            // The file is saved in the folder that contains Application.dataPath, named after the
            // last segment of the address; a name of patch.exe writes patch.exe there. An existing
            // file of that name is overwritten.
            File.WriteAllBytes(filename, updaterDownload.bytes);

            //Open the file and run it
            ProcessStartInfo updaterEXE = new ProcessStartInfo(filename);
            updaterEXE.WindowStyle = ProcessWindowStyle.Normal;

            Debug.Log("Download complete.  Running patcher @" + Time.unscaledTime.ToString("F2"));
            // Updating is raised just before the launch attempt.
            UpdateStatus = UpdateStates.Updating;

            // Only the launch and the exit are inside the try. If starting the process throws, the
            // status drops to FileError and the game keeps running.
            try
            {
                //Start the patcher
                Process.Start(updaterEXE);

                //Disable the game
                SceneManager.Instance.ExitGame(false);
            }
            catch
            {
                UpdateStatus = UpdateStates.FileError;
            }
        }
        #endregion

        #region Formatting Methods
        /// <summary>Parses a string response from the server on the update so we can pull all parameters.</summary>
        /// <param name="Response">The response from the server.</param>
        private bool GetFileInfo(string Response)
        {
            int index = Response.IndexOf(DELIMITER);
            // The expected reply is flag~version~size~address. For 1~2.0~5000~patch.exe this sets
            // isRequired true, PatchVersion 2.0, UpdateDownloadTotal 5000 and PatchURL patch.exe.
            // Only the very first character decides isRequired.
            if (index != -1)
            {
                //Set if it is a required patch
                isRequired = (Response[0] == '1');
                // Each stage drops everything up to and including the delimiter it just found, so
                // the next IndexOf finds the following field.
                Response = Response.Substring(index + 1, Response.Length - index - 1);

                //Get the version number
                index = Response.IndexOf(DELIMITER);
                if (index != -1)
                {
                    PatchVersion = Response.Substring(0, index);
                    Response = Response.Substring(index + 1, Response.Length - index - 1);

                    //Get the file size
                    index = Response.IndexOf(DELIMITER);
                    // The size must parse as an int; if the parse throws, the method returns
                    // false.
                    if (index != -1)
                    {
                        //Get the overall size
                        try { UpdateDownloadTotal = int.Parse(Response.Substring(0, index)); } catch { return false; }

                        //Get the file path
                        if (Response.Length > index + 1)
                        {
                            // Everything after the third delimiter becomes the address, so the
                            // address may itself contain the delimiter. An empty tail fails the
                            // parse.
                            PatchURL = Response.Substring(index + 1, Response.Length - index - 1);

                            //Found both
                            return true;
                        }
                    }
                }
            }

            // Any missing delimiter ends here with false; fields parsed before that point keep
            // their new values.
            return false;
        }
        #endregion
    }
}
