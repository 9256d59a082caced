/*
 * Installer scene that makes sure every asset named in assetToDownload is complete in the
 * persistent data folder before loading level 1. Awake checks on-disk sizes against assetSize and
 * stored PlayerPrefs keys. When the stored VERSION is below gameVersion, it instead runs
 * getFileVersion, which reads a manifest and marks outdated files. Downloads go one file at a time
 * over a raw HTTP socket: startDownload sends the request and parses the headers, then enables the
 * component so Update streams the body into the file. When a file completes, Update records its
 * version and moves on. Shared counters (currentDownload, totalDownloads, bytesReceived, offset,
 * currentTotalSize) carry progress between these methods.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class PreLoad : MonoBehaviour {
	public enum typeCompression {
		tegra,
		powervr,
		adreno,
		generic
	}
	public typeCompression textureCompression;
	string textureCompressionStr;
	public int gameVersion=1;
	/// <summary>
	/// Size of the read buffer; one Update call reads at most this many bytes.
	/// </summary>
	public int bufferLength = 256960;
	string host="downloads.example";
	
	string[] assetUpdate;
	int totalAssets;
	public int[] assetSize;
	int totalDownloads;
	string localPath;
	string query;
	string uri;
	int contentLength;
	/// <summary>
	/// bytesReceived counts bytes of the current response body, and offset holds the size already
	/// on disk when a download resumes, so their sum is the file's length.
	/// </summary>
	int bytesReceived=0;
	int read;
	int offset=0;
	
	/// <summary>
	/// currentDownload indexes the asset being fetched, totalSize is the byte total to install and
	/// currentTotalSize counts bytes already on disk or received.
	/// </summary>
	int currentDownload, totalSize=0, currentTotalSize=0;
	
	/*TCP CONNECTION*/
	NetworkStream networkStream;
	FileStream fileStream;
	Socket client;
	
	/*INTERFACE*/
	public AudioClip downloadCompletedSFX;
	public SpriteText topText;
	public UIProgressBar progressBar, totalProgressBar;
	public UIButton installButton;
	public SpriteText bottomText, partialText, totalText;
	public UIButton startButton;
	
	public SpriteText partialDownload, totalDownload;
	public UIButton pauseButton, exitButton;
	
	public AudioClip SFXClick;
	
	Vector3 transformPosition;
	
	/// <summary>
	/// Both arrays are looked up by the same text indices, so they need matching layouts.
	/// </summary>
	public string[] englishText;
	public string[] spanishText;
	
	AudioSource backgroundMusic;
	bool SPANISH;
	
	void Awake () {
		// Update only streams data while a download is open, so it stays off until startDownload
		// enables it.
		enabled = false;
		checkLanguage ();
		setTopText(13,null);
		
		if (!Application.isEditor)
		{
			// When external storage isn't mounted, text 1 is shown with only the exit button and
			// nothing else runs.
			if (sdcardBusy() == true)
			{
				setTopText(1,null);
				exitButton.Hide(false);
				
				return;
			}
		}

        localPath = Application.persistentDataPath;

		
		// totalSize starts as the sum of assetSize, which needs at least as many entries as
		// assetToDownload.
		totalAssets = assetToDownload.Length;
		for (int i=0;i<totalAssets;i++)
		{
			totalSize+=assetSize[i];
		}
		
		if (PlayerPrefs.HasKey("VERSION"))

		{
			// An older stored VERSION skips the local scan and goes to the manifest check; a
			// missing VERSION is written as current, so a fresh install counts as up to date.
			float version = PlayerPrefs.GetInt("VERSION");
			if (version<gameVersion) 
			{
				updateGame();
				return;
			}
		}
		else
		{
			writeGameVersion();
		}
		
		// Scans in order and stops at the first file that is missing or the wrong size, leaving
		// currentDownload on it; later files are not checked here. Example: sizes 100 and 200 with
		// 100 and 50 bytes on disk give currentDownload 1, bytesReceived 50 and a partial bar of
		// 0.25.
		for (int i=0;i<totalAssets;i++)
		{
			string fileToDownload = localPath+"/"+assetToDownload[i];
			
			if (PlayerPrefs.HasKey(assetToDownload[i]))
			{
				if (File.Exists(fileToDownload))
				{
					FileInfo fileDownload = new FileInfo(fileToDownload);
					int sizeToVerify=(int)fileDownload.Length;
					
					currentTotalSize+=sizeToVerify;
					
					if (sizeToVerify==assetSize[i])
					{
						currentDownload++;
						totalDownloads++;
					}
					else
					{
						progressBar.Value=(float)sizeToVerify/(float)assetSize[i];
						bytesReceived=sizeToVerify;
						break;
					}
				}
				else
				{
					//_______WE HAVE TO DOWNLOAD THIS FILE
					break;
				}
			}
			else if (File.Exists(fileToDownload))
			{
				FileInfo fileDownload = new FileInfo(fileToDownload);
				int sizeToVerify=(int)fileDownload.Length;
				
				currentTotalSize+=sizeToVerify;
				
				if (sizeToVerify==assetSize[i])
				{
					// A complete file with no PlayerPrefs key is adopted by storing gameVersion
					// for it.
					PlayerPrefs.SetInt(assetToDownload[i],gameVersion);
					PlayerPrefs.Flush();
					currentDownload++;
					totalDownloads++;
				}
				else
				{
					progressBar.Value=(float)sizeToVerify/(float)assetSize[i];
					bytesReceived=sizeToVerify;
					break;
				}
			}
			else
			{
				//_______WE HAVE TO DOWNLOAD THIS FILE
				break;
			}
		}
		
		// Every file complete means there is nothing to install, so the game starts at once.
		if (totalDownloads==totalAssets)
		{
		 	Application.LoadLevel(1);
		}
		else
		{	
			if (!Application.isEditor)
			{
				try
				{
					// Free space is compared with the full totalSize, not just the remainder; if
					// the query throws, the install goes ahead.
					decimal diskSpace=CheckDriveSpace.getAvailableSpaceInBytes(localPath);
					if (diskSpace<totalSize)
					{
						setTopText(17,null);
						exitButton.Hide(false);
						return;
					}
				}
				catch (Exception ex)
				{
					Debug.Log("Exception: "+ex);
				}	
			}
			
			// Keeps the screen awake through the long download.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
			textureCompressionStr=textureCompression.ToString();
			
			totalProgressBar.Value=(float)currentTotalSize/(float)totalSize;
			
			transformPosition = transform.position;
			
			setTopText(0,null);
			setInstallText();
			
			playMusic();
		}
	}
	
	void writeGameVersion (){
		PlayerPrefs.SetInt("VERSION", gameVersion);
		PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Fetches VERSION.txt from the subdomain named by the texture compression enum and rebuilds
	/// totalSize from the files that still need fetching.
	/// </summary>
	IEnumerator getFileVersion() {
		// Check the version of the game
		
		string newURL="http://"+textureCompressionStr+"."+host+"/VERSION.txt";
		Debug.Log("Connecting to: "+newURL);
		WWW versionFile = new WWW(newURL);
		
		yield return versionFile;
        
        if (versionFile.error != null)
        {
			bottomText.Text = "Error: "+versionFile.error;
        }
        else {
        	string fileData=versionFile.text;
        	Debug.Log(fileData);
        	// Entries are separated by '#', each written as name:size:version; an entry count
        	// different from assetToDownload aborts with text 15.
        	string[] split=fileData.Split('#');
			int total=split.Length;
			updateAssetName=new string[total];
			updateAssetSize=new int[total];
			updateAssetVersion=new int[total];

			int i=0;
			
			if (total!=totalAssets)
			{
				setTopText(15,null);
				yield break;
			}
			
			// Every name must resolve inside localPath before any file is touched, because the
			// names are later used to delete and write files.
			foreach ( string file in split )
			{
				if (!isInsideLocalPath(file.Split(':')[0]))
				{
					setTopText(15,null);
					yield break;
				}
			}

        	// Reset so that totalSize now holds only the bytes still to fetch.
        	totalSize=0;
			
			int firstToUpdate=-1;
			
			foreach ( string file in split ) 
			{
				string[] separate=file.Split(':');
				string _fileName=separate[0];
				int _fileSize=Convert.ToInt32(separate[1]);
				int _fileVersion=Convert.ToInt32(separate[2]);
				
				updateAssetName[i]=_fileName;
				updateAssetSize[i]=_fileSize;
				updateAssetVersion[i]=_fileVersion;
				
				string fileToCheck=localPath+"/"+updateAssetName[i];
				
				// A stored version that differs deletes the file and stores the new version at
				// once; the same version with a size mismatch keeps the partial bytes; a missing
				// file or key counts the whole size. In every case firstToUpdate keeps the
				// earliest index.
				if (PlayerPrefs.HasKey(_fileName))
				{
					if (PlayerPrefs.GetInt(_fileName)!=_fileVersion)
					{
						//delete file and next time it will be downloaded
						File.Delete(fileToCheck);
						PlayerPrefs.SetInt(_fileName,_fileVersion);
						PlayerPrefs.Flush();
						
						if (firstToUpdate==-1)
						{
							firstToUpdate=i;
						}
						
						totalSize+=_fileSize;
						Debug.Log(_fileName);
					}
					else if (File.Exists(fileToCheck))
					{
						FileInfo fileInfo=new FileInfo(fileToCheck);
						int thisFileSize=(int)fileInfo.Length;
						
						if (thisFileSize!=_fileSize)
						{
							progressBar.Value=(float)thisFileSize/(float)_fileSize;
							bytesReceived=thisFileSize;
							
							currentTotalSize+=thisFileSize;
						
							if (firstToUpdate==-1)
							{
								firstToUpdate=i;
							}
							
							totalSize+=_fileSize;
						}
					}
					else
					{
						if (firstToUpdate==-1)
						{
							firstToUpdate=i;
						}
						
						totalSize+=_fileSize;
					}
				}
				else
				{
					if (firstToUpdate==-1)
					{
						firstToUpdate=i;
					}
					
					totalSize+=_fileSize;
				}
				
				i++;
			}
			
			// A zero total means every file matches the manifest, so the version is written and
			// the game loads.
			if (totalSize>0)
			{
				bool hasEnoughSpace;
				
				try
				{
					decimal diskSpace=CheckDriveSpace.getAvailableSpaceInBytes(localPath);
					
					// When space runs short, text 17 and the exit button end the update; an
					// exception from the space query lets it continue.
					if (diskSpace<totalSize)
					{
						setTopText(17,null);
						exitButton.Hide(false);
						hasEnoughSpace=false;
					}
					else {
						hasEnoughSpace=true;
					}
				}
				catch (Exception ex)
				{
					hasEnoughSpace=true;
					Debug.Log("Exception: "+ex);
				}		
				
				if (hasEnoughSpace==true)
				{
					// Size is shown in MB to two decimals: 5,500,000 bytes / 1,048,576 = 5.245…,
					// rounded to 5.25.
					float updateSize=totalSize/(1024f*1024f);
					updateSize=Mathf.Round(updateSize * 100)/100;
					
					string totalMB=" ("+updateSize+" MB)";
					
					setTopText(14,totalMB);
					
					if (firstToUpdate==-1)
					{
						firstToUpdate=0;
					}
					currentDownload=firstToUpdate;
					
					// From here Update reads sizes and versions from the manifest arrays and calls
					// nextUpdate instead of nextDownload.
					gameToUpdate=true;
					
					setInstallText();
					playMusic();
				}
			}
			else
			{
				//The game is updated
				setTopText(13,null);
				writeGameVersion();
				Application.LoadLevel(1);
			}
        }
    }
    
    /// <summary>
    /// Rejects names that resolve outside localPath, such as "../x". The base gets a trailing
    /// separator so that a sibling folder whose name merely starts with the same text doesn't pass.
    /// Any path error also returns false.
    /// </summary>
    bool isInsideLocalPath (string fileName) {
    	try
    	{
    		string basePath=Path.GetFullPath(localPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)+Path.DirectorySeparatorChar;
    		string fullPath=Path.GetFullPath(localPath+"/"+fileName);
    		return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    	}
    	catch (Exception ex)
    	{
    		Debug.Log("Exception: "+ex);
    		return false;
    	}
    }
    
    /// <summary>
    /// Runs the manifest check as a coroutine started by name; it ends either in the install UI or
    /// in loading the game.
    /// </summary>
    void updateGame () {
    	Screen.sleepTimeout = SleepTimeout.NeverSleep;
		textureCompressionStr=textureCompression.ToString();
		
		setTopText(14,null);
    	
    	StartCoroutine("getFileVersion");
    }
	
	/// <summary>
	/// Spanish text is used for Spanish, Catalan and Basque system languages, English for every
	/// other.
	/// </summary>
	void checkLanguage () {
		string systemLang=Application.systemLanguage.ToString().ToLower();
		if (systemLang=="spanish" || systemLang=="catalan" || systemLang=="basque")
		{
			SPANISH=true;
		}
		else
		{
			SPANISH=false;
		}
	}
	
	/// <summary>
	/// value indexes the text arrays and add is appended as is. Index 0, and 17 in Spanish, replace
	/// "%SIZE" with totalSize in whole MB by integer division, so 5,500,000 bytes shows 5.
	/// </summary>
	void setTopText (int value, string add) {
		if (SPANISH)
		{
			if (value==0 || value==17)
			{
				int numMB=(totalSize/1024)/1024;
				string oldText=spanishText[value];
				topText.Text=oldText.Replace("%SIZE",numMB.ToString());
			}
			else
			{	
				topText.Text=spanishText[value];
			}
		}
		else
		{
			if (value==0)
			{
				int numMB=(totalSize/1024)/1024;
				string oldText=englishText[value];
				topText.Text=oldText.Replace("%SIZE",numMB.ToString());
			}
			else
			{	
				topText.Text=englishText[value];
			}
		}
		
		if (add!=null)
		{
			topText.Text+=add;
		}
	}
	
	/// <summary>
	/// Same lookup for the bottom label, with other appended after a space.
	/// </summary>
	void setBottomText (int value, string other) {
		if (SPANISH)
		{
			bottomText.Text=spanishText[value];
		}
		else
		{	
			bottomText.Text=englishText[value];
		}
		
		if (other!=null)
		{
			bottomText.Text+=" "+other;
		}
	}
	
	/// <summary>
	/// Reveals the progress UI and sets the button and label texts from fixed indices.
	/// </summary>
	void setInstallText (){
        partialText.Hide(false);
        totalText.Hide(false);
        progressBar.Hide(false);
        totalProgressBar.Hide(false);
        
        exitButton.Hide(false);
        installButton.Hide(false);
        
        if (SPANISH)
		{
			exitButton.Text=spanishText[12];
			pauseButton.Text=spanishText[10];
			partialDownload.Text=spanishText[8];
			totalDownload.Text=spanishText[9];
			installButton.Text=spanishText[2];
			startButton.Text=spanishText[6];
		}
		else
		{	
			exitButton.Text=englishText[12];
			pauseButton.Text=englishText[10];
			partialDownload.Text=englishText[8];
			totalDownload.Text=englishText[9];
			installButton.Text=englishText[2];
			startButton.Text=englishText[6];
		}
		
		partialDownload.Hide(false);
        totalDownload.Hide(false);
	}
	
	/// <summary>
	/// Stops the background music before the completion sound so the two don't overlap.
	/// </summary>
	void playDownloadCompleted () {
		if (backgroundMusic!=null)
		{
			if (backgroundMusic.isPlaying)
			{
				backgroundMusic.Stop();
			}
		}
		AudioSource.PlayClipAtPoint(downloadCompletedSFX,transform.position);
	}
	
	void playSFX () {
		AudioSource.PlayClipAtPoint(SFXClick,transformPosition,0.25f);
	}
	
	/// <summary>
	/// Offline devices only get text 16; otherwise the install button hides and the download of the
	/// current file starts.
	/// </summary>
	void startFetchData () {
		playSFX();
		if (Application.internetReachability==NetworkReachability.NotReachable)
		{
			setTopText(16,null);
		}
		else
		{	
			installButton.Hide(true);
			uri=assetToDownload[currentDownload];
			startDownload();
		}
	}
	
	/// <summary>
	/// Opens a socket on port 80 and sends a hand-built HTTP/1.1 GET. When a partial file is on
	/// disk, a Range header built from its length asks the server for only the rest.
	/// </summary>
	void startDownload () {
		string fileToDownload=localPath+"/"+assetToDownload[currentDownload];
	
		if (File.Exists(fileToDownload))
		{
			FileInfo fileInfo=new FileInfo(fileToDownload);
			bytesReceived=(int)fileInfo.Length;
			query="GET /"+uri+" HTTP/1.1\r\nHost: "+textureCompressionStr+"."+host+"\r\nUser-Agent: everland/1.0\r\nRange: bytes="+bytesReceived+"-\r\nConnection: close\r\n\r\n";
		}
		else
		{
			bytesReceived=0;
			offset=0;
			query="GET /"+uri+" HTTP/1.1\r\nHost: "+textureCompressionStr+"."+host+"\r\nUser-Agent: everland/1.0\r\nConnection: close\r\n\r\n";
		}

		Debug.Log(query);
		
		client=new Socket (AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.IP);
		try
		{
			client.Connect(host,80); 
			networkStream=new NetworkStream(client);
			
			// Headers are read one char at a time, each line ending at '\r' with the following
			// '\n' skipped, until the empty line; the body stays in the stream for Update.
			byte[] sendBytes = Encoding.Default.GetBytes(query);
			networkStream.Write(sendBytes, 0, sendBytes.Length);
			
			BinaryReader sr = new BinaryReader(networkStream, Encoding.Default);
			string response = string.Empty;
			string responseLine;
			do {
				responseLine = string.Empty;
				char currentChar;
				while ((currentChar = sr.ReadChar()) != '\r') {
					responseLine += currentChar;
				}
				currentChar = sr.ReadChar();
				response += responseLine + "\r\n";
			} while (responseLine.Length > 0);
			
			Debug.Log("Response: "+response);
			
			// Content-Length is the body size; for a ranged request it is the remainder, so with
			// 1000 of 5000 bytes on disk it is 4000.
			Regex regex = new Regex(@"(?<=Content-Length:\s)\d+", RegexOptions.IgnoreCase);
			contentLength = Int32.Parse(regex.Match(response).Value);
		}
		catch (System.Exception ex)
		{
			// Any connect, read or parse failure closes the socket, shows the error and brings
			// back the install button for a retry.
			client.Close();
			bottomText.Text="Error "+ex.ToString();
			installButton.Hide(false);
			return;
		}
		
		// OpenOrCreate keeps existing bytes. On resume the stream seeks to the end, offset takes
		// the on-disk size and bytesReceived restarts at 0 so it counts against contentLength.
		fileStream=new FileStream(fileToDownload, FileMode.OpenOrCreate);
		
		if (bytesReceived>0)
		{
			fileStream.Seek(0, SeekOrigin.End);
			offset=bytesReceived;
			bytesReceived=0;
		}
		
		preparePauseButtons();
		
		// Enabling the component hands the transfer to Update.
		enabled=true;
	}
	
	void preparePauseButtons (){
		setBottomText(3,null);
		
    	bottomText.Hide(false);
        partialText.Hide(false);
        totalText.Hide(false);
        
		pauseButton.Hide(false);
	}
	
	void Update () {
		/*TCP SECTION*/
		byte[] buffer=new byte[bufferLength];
		if (bytesReceived<contentLength)
		{
			if (networkStream.DataAvailable || client.Poll(0, SelectMode.SelectRead))
			{
				read=networkStream.Read(buffer,0,bufferLength);
				// A 0-byte read on a readable socket means the server closed early; pausing keeps
				// the partial file so the next start resumes it.
				if (read==0)
				{
					//_______THE SERVER CLOSED THE CONNECTION BEFORE THE END OF THE FILE: PAUSED, INSTALL RESUMES
					pauseDownload();
					bottomText.Text="Error: connection closed";
					return;
				}
				bytesReceived+=read;
				fileStream.Write(buffer,0,read);
				
				int thisAssetSize;
				
				if (gameToUpdate)
				{
					thisAssetSize=updateAssetSize[currentDownload];
				}
				else
				{
					thisAssetSize=assetSize[currentDownload];
				}
				
				// Example: offset 1000, bytesReceived 500 and an asset of 5000 give a partial bar
				// of 0.3.
				float value=(float)(bytesReceived+offset)/(float)thisAssetSize;
				
				progressBar.Value=value;
				partialText.Text=(bytesReceived+offset)+" / "+thisAssetSize;
				
				currentTotalSize+=read;
				totalText.Text=currentTotalSize+" / "+totalSize;
				
				value=(float)currentTotalSize/(float)totalSize;
				totalProgressBar.Value=value;
				
				// The percentage rounds up, so 0.301 shows 31%.
				string percent=Mathf.CeilToInt(value*100)+"%";
				
				setBottomText(3,percent);
			}
		}
		else
		{
			// The body is complete: close the file and socket, count the file and store its
			// version (the manifest version when updating, gameVersion otherwise) so the next
			// Awake accepts it.
			fileStream.Flush ();
			fileStream.Close ();
			
			client.Close();
			
			totalDownloads++;
			PlayerPrefs.SetInt(assetToDownload[currentDownload],gameToUpdate ? updateAssetVersion[currentDownload] : gameVersion);
			PlayerPrefs.Flush();
			
			// totalDownloads counts finished files rather than indices, so it decides when the run
			// ends.
			if (totalDownloads<totalAssets)
			{
				currentDownload++;
				
				if (gameToUpdate)
				{
					nextUpdate();
				}
				else
				{
					nextDownload();
				}
			}
			else
			{
				noMoreFilesToDownload();
			}
		}
	}
	
	/// <summary>
	/// VERSION is written only here, so an interrupted install is scanned again on the next launch.
	/// </summary>
	void noMoreFilesToDownload () {
		writeGameVersion();
		playDownloadCompleted();
		
		progressBar.Hide(true);
        totalProgressBar.Hide(true);
        partialDownload.Hide(true);
        totalDownload.Hide(true);
        
        totalProgressBar.Value=1;
        setBottomText(7,null);
        
        partialText.Hide(true);
        totalText.Hide(true);
        
        pauseButton.Hide(true);
        startButton.Hide(false);
        
        enabled=false;
	}
	
	void nextDownload () {
		uri=assetToDownload[currentDownload];
		enabled=false;
		startDownload();
	}
	
	/// <summary>
	/// From currentDownload on, picks the first file that is missing, or present with a stored
	/// version below the manifest's, which it deletes; files present without a key are skipped.
	/// When none is left, the install finishes.
	/// </summary>
	void nextUpdate () {
		bool update=false;
		for (int a=currentDownload;a<totalAssets;a++)
		{
			string fileToDownload=localPath+"/"+updateAssetName[a];
			
			if (File.Exists(fileToDownload))
			{
				if (PlayerPrefs.HasKey(updateAssetName[a]))
				{
					if (PlayerPrefs.GetInt(updateAssetName[a])<updateAssetVersion[a])
					{
						File.Delete(fileToDownload);
						update=true;
						currentDownload=a;
						uri=assetToDownload[currentDownload];
						enabled=false;
						break;
					}
					else
					{
						update=false;
					}
				}
			}
			else
			{
				update=true;
				currentDownload=a;
				uri=assetToDownload[currentDownload];
				enabled=false;
				break;
			}
		}
		
		if (update==false)
		{
			noMoreFilesToDownload();
		}
		else
		{
			startDownload();
		}
	}
	
	/// <summary>
	/// Closes any open transfer before quitting; the file keeps its partial bytes for a later
	/// resume.
	/// </summary>
	void exitInstaller () {
		playSFX();
		if (enabled)
		{
			fileStream.Flush ();
			fileStream.Close ();
			
			client.Close();
			
			enabled=false;
		}
		if (backgroundMusic!=null)
		{
			backgroundMusic.Stop();
		}
		Application.Quit();
	}
	
	/// <summary>
	/// Keeps the received bytes on disk and shows the install button again; startFetchData then
	/// resumes from the file length.
	/// </summary>
	void pauseDownload () {
		playSFX();
		fileStream.Flush ();
		fileStream.Close ();
		
		client.Close();
		
		enabled=false;
		
		setBottomText(11,null);
		
		installButton.Hide(false);
		pauseButton.Hide(true);
	}
	
	/// <summary>
	/// Hides the whole installer UI and music before loading level 1.
	/// </summary>
	void launchGame () {
		playSFX();
		
		setTopText(13,null);
		
		partialDownload.Hide(true);
        totalDownload.Hide(true);
        
        partialText.Hide(true);
        totalText.Hide(true);
        
        progressBar.Hide(true);
        totalProgressBar.Hide(true);
		
		installButton.Hide(true);
		exitButton.Hide(true);
		startButton.Hide(true);
		bottomText.Hide(true);
		
		if (backgroundMusic!=null)
		{
			backgroundMusic.Stop();
		}
		
		Application.LoadLevel(1);
	}
	
	void playMusic () {
		backgroundMusic = GetComponent<AudioSource>();
		backgroundMusic.Play();
	}
	
    /// <summary>
    /// Asks Android for the external storage state: anything but "mounted" counts as busy, and a
    /// call that throws counts as not busy.
    /// </summary>
    public static bool sdcardBusy()
    {
      try
      {
         AndroidJavaClass envClass = new AndroidJavaClass("android.os.Environment");
         if (envClass.CallStatic<string>("getExternalStorageState") == "mounted")
         {
            return false;
         }
         else
         {
            return true;
         }
      }
      catch (Exception e)
      {
         Debug.Log(e);
         return false;
      }
   }
	
	public string[] assetToDownload;
	/// <summary>
	/// Set once getFileVersion accepts an update; it switches Update to the manifest arrays and to
	/// nextUpdate.
	/// </summary>
	bool gameToUpdate=false;
	string[] updateAssetName;
	int[] updateAssetSize;
	int[] updateAssetVersion;
}
