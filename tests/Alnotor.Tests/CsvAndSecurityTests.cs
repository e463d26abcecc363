/*
 * Checks CsvParser.ParseLine on quoting, separators, padding, comment lines and broken lines;
 * IPv4Info's recognition of private addresses and domainless host names; and
 * DefaultCertificatePolicy, which is expected to overlook certificate errors only for a private IP
 * address.
 */
using System;
using System.Net;
using System.Net.Security;
using Alnotor.Security;
using Alnotor.ZalvaVik;
using Xunit;

namespace Alnotor.Tests
{
	public class CsvAndSecurityTests
	{
		[Fact]
		public void CsvLineIsSplitIntoFields()
		{
			// A quoted field keeps its separator, a doubled quote becomes one quote, and a
			// trailing separator adds a final empty field.
			Assert.Equal(new[] { "a", "b;c", "say \"hi\"", "" }, CsvParser.ParseLine("a;\"b;c\";\"say \"\"hi\"\"\";", ';').ToArray());
			Assert.Equal(new[] { "a;b", "c" }, CsvParser.ParseLine("a;b,c", ',').ToArray());
			// The third argument pads the result to 4 fields with null.
			Assert.Equal(new[] { "a", "b", null, null }, CsvParser.ParseLine("a;b", ';', 4).ToArray());
			// A line whose first non-blank character is '#' is expected to give no fields, and so
			// is a line with an unclosed quote.
			Assert.Empty(CsvParser.ParseLine("  # comment;line", ';'));
			Assert.Empty(CsvParser.ParseLine("a;\"broken", ';'));
		}

		[Theory]
		[InlineData("10.1.2.3", true)]
		[InlineData("172.16.0.1", true)]
		[InlineData("172.32.0.1", false)]
		[InlineData("192.168.10.20", true)]
		[InlineData("127.0.0.1", true)]
		[InlineData("203.0.113.5", false)]
		public void PrivateRangesAreRecognised(string ip, bool isPrivate)
		{
			Assert.Equal(isPrivate, IPv4Info.IsPrivateIp(ip));
			Assert.Equal(isPrivate, IPv4Info.IsPrivateUrl("https://" + ip + ":8443/updates"));
		}

		[Fact]
		public void HostNamesWithoutDomainAreIntranet()
		{
			Assert.True(IPv4Info.IsPrivateHostName("buildserver"));
			Assert.True(IPv4Info.IsPrivateUri(new Uri("http://localhost/")));
			Assert.False(IPv4Info.IsPrivateUrl("not a url"));
			Assert.False(IPv4Info.IsIpAddress("buildserver"));
		}

		[Fact]
		public void CertificateErrorIsAcceptedOnlyForPrivateAddress()
		{
			var privateRequest = WebRequest.Create("https://192.168.1.5/");
			var publicRequest = WebRequest.Create("https://203.0.113.5/");
			var namedRequest = WebRequest.Create("https://buildserver/");

			// With no SSL errors every address is accepted. With chain errors only the private IP
			// passes; the domainless name fails here even though IsPrivateHostName accepts it.
			Assert.True(DefaultCertificatePolicy.RemoteCertificateValidationCallback(publicRequest, null, null, SslPolicyErrors.None));
			Assert.True(DefaultCertificatePolicy.RemoteCertificateValidationCallback(privateRequest, null, null, SslPolicyErrors.RemoteCertificateChainErrors));
			Assert.False(DefaultCertificatePolicy.RemoteCertificateValidationCallback(publicRequest, null, null, SslPolicyErrors.RemoteCertificateChainErrors));
			Assert.False(DefaultCertificatePolicy.RemoteCertificateValidationCallback(namedRequest, null, null, SslPolicyErrors.RemoteCertificateChainErrors));

			var policy = new DefaultCertificatePolicy();
			// The older ICertificatePolicy form is expected to give the same results for a nonzero
			// problem code.
			Assert.True(policy.CheckValidationResult(null, null, privateRequest, -1));
			Assert.False(policy.CheckValidationResult(null, null, publicRequest, -1));
			Assert.False(policy.CheckValidationResult(null, null, namedRequest, -1));
		}
	}
}
