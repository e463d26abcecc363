/*
 * Certificate checks shared by web requests. An error-free certificate always passes; one with
 * errors is still accepted when the request host is a literal IP address that IPv4Info classes as
 * private. The legacy policy interface and the ServicePointManager callback both apply this rule.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Alnotor.Security
{
	public class DefaultCertificatePolicy : ICertificatePolicy
	{
		public DefaultCertificatePolicy()
		{
		}

		public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem)
		{
			return problem == 0 || (req != null && IPv4Info.IsIpAddress(req.RequestUri.Host) && IPv4Info.IsPrivateUri(req.RequestUri));
		}


		// callback used to validate the certificate in an SSL conversation
		public static bool RemoteCertificateValidationCallback(Object sender,
															X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			if (sslPolicyErrors == SslPolicyErrors.None)
			{
				return true;
			}

			return sender != null && (sender is HttpWebRequest) && IPv4Info.IsIpAddress(((HttpWebRequest)sender).RequestUri.Host) && IPv4Info.IsPrivateUri(((HttpWebRequest)sender).RequestUri);
		}

		/// <summary>
		/// Replaces the process-wide callback, which affects all later requests.
		/// </summary>
		public static void SetServicePointManagerCertificateValidation()
		{
			ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;
		}
	}
}
