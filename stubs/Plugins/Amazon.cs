// Stand-in for the AWS SDK for Unity (Amazon.*): no AWS. S3's PostObject sends the object over HTTP to the address
// https://<bucket>/<key>, which the Unity stand-in's redirect points at the stand-in server; Cognito signs nothing.
using System;
using System.IO;
using System.Net.Http;
using Amazon.Runtime;
using UnityEngine.StandIn;

namespace Amazon
{
	public sealed class RegionEndpoint
	{
		public static readonly RegionEndpoint APNortheast1 = new RegionEndpoint();
	}
}

namespace Amazon.Runtime
{
	public class AmazonServiceResult<TRequest, TResponse>
	{
		public TRequest Request;
		public TResponse Response;
		public Exception Exception;
	}

	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);
}

namespace Amazon.CognitoIdentity
{
	public class CognitoAWSCredentials
	{
		/// <summary>
		/// Ignores both arguments; the SDK's credentials come from the Cognito identity pool.
		/// </summary>
		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { }
	}
}

namespace Amazon.S3
{
	public enum S3CannedACL { PublicRead }

	public class AmazonS3Client
	{
		static readonly HttpClient client = new HttpClient();

		public AmazonS3Client(CognitoIdentity.CognitoAWSCredentials credentials, RegionEndpoint region) { }

		/// <summary>
		/// Ignores CannedACL and Region and signs nothing, sending by HTTP PUT where the SDK posts
		/// a signed form to S3.
		/// </summary>
		public async void PostObjectAsync(Model.PostObjectRequest request, AmazonServiceCallback<Model.PostObjectRequest, Model.PostObjectResponse> callback)
		{
			var result = new AmazonServiceResult<Model.PostObjectRequest, Model.PostObjectResponse> { Request = request };
			try {
				using (var content = new StreamContent(request.InputStream)) {
					var response = await client.PutAsync(Settings.Redirect("https://" + request.Bucket + "/" + request.Key), content);
					response.EnsureSuccessStatusCode();
				}
				result.Response = new Model.PostObjectResponse();
			} catch (Exception e) {
				result.Exception = e;
			}
			callback(result);
		}
	}
}

namespace Amazon.S3.Model
{
	public class PostObjectRequest
	{
		public string Bucket;
		public string Key;
		public Stream InputStream;
		public S3CannedACL CannedACL;
		public RegionEndpoint Region;
	}

	public class PostObjectResponse { }
}
