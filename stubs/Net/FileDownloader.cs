// Stands in for FileDownloader, the native plug-in that downloads a file into the app's data folder
// (Application.persistentDataPath). Real download with System.Net.Http.HttpClient; the bytes are stored
// exactly as received: the key argument is taken and not applied.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class FileDownloader
{
	static readonly HttpClient client = new HttpClient();

	readonly string url;
	readonly string fileName;
	readonly CancellationTokenSource cancel = new CancellationTokenSource();
	string partPath;
	volatile bool done;

	public FileDownloader(string url, string fileName, string xorString)
	{
		this.url = url;
		this.fileName = fileName;
	}

	public bool IsDone { get { return done; } }
	public bool HasError { get; private set; }

	public void StartDownload()
	{
		// The file gets its own name only when complete, since the game takes a present file as downloaded.
		string path = Application.persistentDataPath + "/" + fileName;
		partPath = path + ".part";
		Task.Run(() => Run(path));
	}

	async Task Run(string path)
	{
		try
		{
			using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
			{
				response.EnsureSuccessStatusCode();
				using (FileStream file = File.Create(partPath))
				{
					await response.Content.CopyToAsync(file, cancel.Token);
				}
			}
			File.Move(partPath, path, true);
		}
		catch (Exception)
		{
			HasError = true;
		}
		done = true;
	}

	public void Abort()
	{
		cancel.Cancel();
	}

	public void Cleanup()
	{
		if (partPath != null && File.Exists(partPath))
		{
			File.Delete(partPath);
		}
	}
}
