namespace TORDATOR
{
    // Asks the platform for the signed-in player's identity signature (public key URL, signature, salt,
    // timestamp) and reports it through IdentityVerificationSignatureGeneratedIos. Only iOS Game Center
    // signs; on this platform there is no signature, so the answer is always a failure.
    public class GameCenterUserVerification
    {
        public delegate void SignatureGenerated(bool success, string publicKeyUrl, string signatureBase64, string saltBase64, ulong timestamp);

        public event SignatureGenerated IdentityVerificationSignatureGeneratedIos = delegate { };

        public void GenerateIdentityVerificationSignature()
        {
            IdentityVerificationSignatureGeneratedIos(false, string.Empty, string.Empty, string.Empty, 0);
        }
    }
}
