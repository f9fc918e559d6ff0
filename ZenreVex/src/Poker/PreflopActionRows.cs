namespace ZenreVex.Poker
{
	/// <summary>
	/// Members start at None = 0; keep the order if values are stored.
	/// </summary>
	public enum PreflopActionRows
	{
		None,
		R, RF, RC, RR, RCF, RCC, RCR, RRF, RRC, RRR, //open raise lines
		F, C, CF, CC, CR, CCF, CCC, CCR, CRF, CRC, CRR, //open limp lines
		X //unopened check bb
	}
}
