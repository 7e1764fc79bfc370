// Stand-in for BestHTTP: a request is sent for real through System.Net.Http; its callback gets the
// response, or null when the request fails, on the frame loop's thread; the request is an
// IEnumerator that ends when it is done, so a coroutine can wait for it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods
	{
		Get,
		Post
	}

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPResponse
	{
		public byte[] Data { get; internal set; }

		public string DataAsText
		{
			get { return System.Text.Encoding.UTF8.GetString(Data); }
		}
	}

	public class HTTPRequest : IEnumerator
	{
		static readonly HttpClient client = new HttpClient();

		readonly Uri uri;
		readonly HTTPMethods method;
		readonly OnRequestFinishedDelegate callback;
		readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		bool finished;

		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
		public byte[] RawData { get; set; }

		public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
		{
			this.uri = uri;
			this.method = method;
			this.callback = callback;
		}

		public void AddHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public HTTPRequest Send()
		{
			HttpRequestMessage message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
			if (RawData != null)
			{
				message.Content = new ByteArrayContent(RawData);
			}
			foreach (KeyValuePair<string, string> header in headers)
			{
				// Content-Type is set only on a body and is dropped when RawData is null, unlike
				// BestHTTP, which sends every added header.
				if (header.Key == "Content-Type")
				{
					if (message.Content != null)
					{
						message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
					}
				}
				else
				{
					message.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			Task<HTTPResponse> task = Fetch(message);
			Engine.Post(task, () =>
			{
				finished = true;
				callback(this, task.IsCompletedSuccessfully ? task.Result : null);
			});
			return this;
		}

		async Task<HTTPResponse> Fetch(HttpRequestMessage message)
		{
			using var timeout = new System.Threading.CancellationTokenSource(Timeout);
			HttpResponseMessage answer = await client.SendAsync(message, timeout.Token);
			return new HTTPResponse { Data = await answer.Content.ReadAsByteArrayAsync() };
		}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return !finished;
		}

		public void Reset()
		{
		}
	}
}
