namespace PRIDETIX.Common.Platform
{
	/// <summary>
	/// PC has one local user, engaged as soon as the feature exists.
	/// </summary>
	public class PlatformUserEngagement_PC : PlatformUserEngagement
	{
		public PlatformUserEngagement_PC() { Initialize(true); }

		protected override void Initialized()
		{
			base.Initialized();
			Engage();
		}
	}
}
