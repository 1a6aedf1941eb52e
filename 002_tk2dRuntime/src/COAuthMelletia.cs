using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// OAuth 1.0 request headers for the game server's POSTs. The requests carry no consumer or token
/// credentials, so the header is the PLAINTEXT form whose signature over two empty secrets is "&".
/// </summary>
public class COAuthMelletia
{
	public static Dictionary<string, string> CreateOAuthPOST( string url, WWWForm form )
	{
		Dictionary<string, string> headers = HashtableExtensions.ToDictionary( form.headers );

		string timestamp = ( (long)( DateTime.UtcNow - new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ) ).TotalSeconds ).ToString();
		string nonce = Guid.NewGuid().ToString( "N" );

		headers["Authorization"] = "OAuth realm=\"" + url + "\", " +
			"oauth_consumer_key=\"\", " +
			"oauth_signature_method=\"PLAINTEXT\", " +
			"oauth_signature=\"%26\", " +
			"oauth_timestamp=\"" + timestamp + "\", " +
			"oauth_nonce=\"" + nonce + "\", " +
			"oauth_version=\"1.0\"";
		return headers;
	}
}
