/*
 * Declares a contract for verifying licence signatures and protecting bytes with a key.
 */
namespace App.Licensing
{
	internal interface ILicenseCipher
	{
		bool Verify(string text, byte[] data, byte[] signature);

		byte[] Protect(byte[] data, byte[] key);
	}
}
