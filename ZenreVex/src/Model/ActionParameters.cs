/*
 * Names the conditions that can be checked on a single action in a hand. Many come as paired Left
 * and Right members for the same quantity. No member has an explicit value, so each one's integer
 * is its position in the declaration, and inserting a member in the middle renumbers every member
 * after it.
 */
namespace ZenreVex.Model;

public enum ActionParameters
{
	/// <summary>
	/// Numbering starts here at 0 and rises by one per member. Across the 78 members this gives
	/// IsHeroByNickname 15 and BetSizeToEffStackRight 77.
	/// </summary>
	IsFirstNonFoldActionOnStreet,
	IsLastNonFoldActionOnStreet,
	IsInPositionToEveryone,

	IsFirstPlayersActionOnStreet,
	IsLastPlayersActionOnStreet,
	AmountInBBLeft,
	AmountInBBRight,
	AmountToPotLeft,
	AmountToPotRight,
	AmountToInitialPotLeft,
	AmountToInitialPotRight,
	AmountInMLeft,
	AmountInMRight,
	AmountToPrevActionLeft,
	AmountToPrevActionRight,
	IsHeroByNickname,

	/// <summary>
	/// Blank lines do not affect numbering. PotBeforeActionLeft is 16, directly after
	/// IsHeroByNickname at 15.
	/// </summary>
	PotBeforeActionLeft,
	PotBeforeActionRight,
	StacksizeToInitPotLeft,
	StacksizeToInitPotRight,
	StacksizeInBBLeft,
	StacksizeInBBRight,
	StacksizeInMLeft,
	StacksizeInMRight,

	EffStacksizeInBBLeft,
	EffStacksizeInBBRight,
	EffStacksizeInMLeft,
	EffStacksizeInMRight,
	EffStacksizeToInitPotLeft,
	EffStacksizeToInitPotRight,
	EffStacksizeToPrevActionLeft,
	EffStacksizeToPrevActionRight,
	EffStacksizeToPotLeft,
	EffStacksizeToPotRight,
	OnlyAllin,
	ExcludeAllin,
	IsReg,
	IsFish,
	IsFishOrAtLeast2RegsLeft,
	EffStacksizeAmongVpipedInBBLeft,
	EffStacksizeAmongVpipedInBBRight,
	EffStacksizeAmongVpipedInMLeft,
	EffStacksizeAmongVpipedInMRight,
	ExcludeRegVsFish,
	IsRaisePossible,

	IsHeroLeftInHand,

	IsNotHeroByNickname,

	PossibleCallRangeInBBLeft,
	PossibleCallRangeInBBRight,
	PossibleRaiseRangeInBBLeft,
	PossibleRaiseRangeInBBRight,
	PossibleBetAmountInBBLeft,
	PossibleCallRangeInMLeft,
	PossibleCallRangeInMRight,
	PossibleRaiseRangeInMLeft,
	PossibleRaiseRangeInMRight,
	PossibleBetAmountInMLeft,
	PossibleCallRangeToPotLeft,
	PossibleCallRangeToPotRight,
	PossibleRaiseRangeToPotLeft,
	PossibleRaiseRangeToPotRight,
	PossibleBetAmountToPotLeft,
	PossibleCallRangeToInitialPotLeft,
	PossibleCallRangeToInitialPotRight,
	PossibleRaiseRangeToInitialPotLeft,
	PossibleRaiseRangeToInitialPotRight,
	PossibleBetAmountToInitialPotLeft,
	PossibleCallRangeToPrevActionLeft,
	PossibleCallRangeToPrevActionRight,
	PossibleRaiseRangeToPrevActionLeft,
	PossibleRaiseRangeToPrevActionRight,
	PossibleBetAmountToPrevActionLeft,

	IsCallAllinPossible,
	IsCallNotAllinPossible,
	IsRaiseNotAllinPossible,

	IsOutOfPositionToEveryone,
	BetSizeToEffStackLeft,
	BetSizeToEffStackRight
}
