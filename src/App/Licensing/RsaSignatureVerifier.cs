using System.Security.Cryptography;

namespace App.Licensing
{
	/// <summary>
	/// Checks a licence signature with the framework's RSA; FromXmlString loads the public key.
	/// </summary>
	internal class RsaSignatureVerifier
	{
		private readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();

		internal void FromXmlString(string xml)
		{
			rsa.FromXmlString(xml);
		}

		internal bool VerifySignedData(byte[] data, HashAlgorithm hashAlgorithm, byte[] signature)
		{
			return rsa.VerifyData(data, hashAlgorithm, signature);
		}
	}
}
