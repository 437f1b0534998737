using System.ComponentModel;

namespace App.Licensing
{
	/// <summary>
	/// The License that CipherLicenseProvider hands out, carrying the key it was granted for.
	/// </summary>
	internal class EvaluationLicense : License
	{
		private readonly string key;

		internal EvaluationLicense(CipherLicenseProvider provider, string key)
		{
			this.key = key;
		}

		public override string LicenseKey
		{
			get { return key; }
		}

		public override void Dispose()
		{
		}
	}
}
