// Stands in for HTTPLite, the native HTTP plug-in the account client (BrameTra) sends its requests through.
// Real HTTP with System.Net.Http.HttpClient: Send starts the request, the game polls IsDone each frame.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

public class HTTPLite
{
	static readonly HttpClient client = new HttpClient();

	readonly HttpRequestMessage request;
	readonly CancellationTokenSource cancel = new CancellationTokenSource();
	volatile bool done;

	public HTTPLite(string method, string url, string contentType, byte[] body)
	{
		request = new HttpRequestMessage(new HttpMethod(method), url);
		request.Content = new ByteArrayContent(body);
		request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
	}

	public bool IsDone { get { return done; } }
	public bool HasError { get; private set; }
	public string Error { get; private set; }
	public string Message { get; private set; }

	public void addHeader(string name, string value)
	{
		request.Headers.TryAddWithoutValidation(name, value);
	}

	public void Send()
	{
		Task.Run(Run);
	}

	async Task Run()
	{
		try
		{
			using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
			{
				Message = await response.Content.ReadAsStringAsync(cancel.Token);
				if (!response.IsSuccessStatusCode)
				{
					Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					HasError = true;
				}
			}
		}
		catch (Exception e)
		{
			Error = e.Message;
			HasError = true;
		}
		done = true;
	}

	public void Abort()
	{
		cancel.Cancel();
	}
}
