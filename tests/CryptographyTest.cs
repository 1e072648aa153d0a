/*
 * Checks that Cryptography.Encrypt changes a JSON payload and that Decrypt restores it exactly.
 */
using Xunit;

public class CryptographyTest
{
	[Fact]
	public void EncryptThenDecryptGivesThePayloadBack()
	{
		string json = "{\"unique_id\":\"abc\",\"name\":\"Ana\",\"score\":\"1520\"}";
		string encrypted = Cryptography.Encrypt(json);
		Assert.NotEqual(json, encrypted);
		Assert.Equal(json, Cryptography.Decrypt(encrypted));
	}
}
