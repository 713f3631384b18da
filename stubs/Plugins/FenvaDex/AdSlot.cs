// Stand-in for the ad SDK's ad request (FenvaDex.Union.AdSlot and its Builder): only the code id
// (the ad unit) that CSJADManager sets.
namespace FenvaDex.Union
{
    public sealed class AdSlot
    {
        private AdSlot(string codeId)
        {
            CodeId = codeId;
        }

        public string CodeId { get; private set; }

        public sealed class Builder
        {
            private string codeId;

            public Builder SetCodeId(string codeId)
            {
                this.codeId = codeId;
                return this;
            }

            public AdSlot Build()
            {
                return new AdSlot(codeId);
            }
        }
    }
}
