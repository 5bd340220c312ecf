/*
 * Keeps six outro movie files on local storage, fetching any that are missing in the background
 * and retrying until all six are present. Start keeps the object alive across scene loads and runs
 * DownloadTask, which works in passes: a pass waits a minute if offline, otherwise it runs
 * tryDownload for each file in turn. tryDownload adds to the shared mNumFilesOk counter when a
 * file already exists or finishes without error, so a pass reaches 6 only when every file is
 * counted. MovieDownloaded checks the same persistentDataPath location, which lets other code tell
 * whether a movie is ready.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

[System.Serializable]
public class MovieDownloadsInstaller : MonoBehaviour {

    /// <summary>
    /// Count of files confirmed in the current pass; reset to zero at the start of each pass so no
    /// file is counted twice.
    /// </summary>
    private int mNumFilesOk = 0;

    static public bool MovieDownloaded(string fileName) {
        var path = Application.persistentDataPath + "/" + fileName;
        return File.Exists(path);
    }

    // Use this for initialization
    public virtual void Start () 
    {
        DontDestroyOnLoad(gameObject);
        StartCoroutine("DownloadTask");
    }

    public virtual IEnumerator DownloadTask() 
    {
        // Exits only after a pass in which all six calls counted; any failure starts a new pass at
        // once, and files already on disk are counted again without downloading.
        while(mNumFilesOk < 6) {
            mNumFilesOk = 0;

            if(Application.internetReachability == NetworkReachability.NotReachable) {
                //no internet
                yield return new WaitForSeconds(60.0f);
                continue;
            }
                    
            string url = "http://www.downloads.example/androidassets/";
            string xorString = "XOR_KEY_PLACEHOLDER";
            yield return StartCoroutine(tryDownload("outro1.mp4", url +"qut8BregubAbRAwr", xorString));
            yield return StartCoroutine(tryDownload("outro1_hd.mp4", url + "ZesT2cEgUba2uYak", xorString));
            yield return StartCoroutine(tryDownload("outro2.mp4", url + "St5Xu2EraSEveC5A", xorString));
            yield return StartCoroutine(tryDownload("outro2_hd.mp4", url + "ke6hECH9f7tHacre", xorString));
            yield return StartCoroutine(tryDownload("outro3.mp4", url + "7WuHesp3pethu5ru", xorString));
            yield return StartCoroutine(tryDownload("outro3_hd.mp4", url + "3apHetAspufRe7EN", xorString));

        }
    }

    public virtual IEnumerator tryDownload(string fileName, string url, string xorString) 
    {
        string completeFileName = Application.persistentDataPath + "/" + fileName;
        if(!File.Exists(completeFileName)) {
            FileDownloader downloader = new FileDownloader(url, fileName, xorString);
            downloader.StartDownload();
            GameDebugText.PrivLog("Starting download: " + url + "to: " + completeFileName);

            // Progress is polled every 30 seconds against a limit of 14400 seconds of Time.time; a
            // download still unfinished then is aborted and not counted.
            float stopTime = Time.time + 60.0f * 60.0f * 4.0f; //4 hours
            while(!downloader.IsDone && Time.time < stopTime) {
                yield return new WaitForSeconds(30.0f);
            }

            if(downloader.IsDone) {
                if(!downloader.HasError) {
                    if(File.Exists(completeFileName)) {
                        mNumFilesOk++;
                        GameDebugText.PrivLog("Finished download: " + url + "to: " + completeFileName);
                    }
                    else {
                        //no error, but the file doesn't exist?
                        GameDebugText.PrivError("Tried to download file, completed with no error, but file doesn't exist!: " + completeFileName);
                    }

                }
                // A finished download with an error is not counted, but its downloader is still
                // cleaned up.
                downloader.Cleanup();
            }
            else {
                //we ran out of time, abort this puppy and cleanup!
                downloader.Abort();
                downloader.Cleanup();


            }


        }
        else {
            mNumFilesOk++;
        }



    }
}
