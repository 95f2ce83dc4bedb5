/// <summary>
/// Keys of the general_config rows: UserDataService.GetGeneralConfigValue looks a row up by the
/// member's name, so each name is spelt as the balancing sheet spells the key.
/// </summary>
public enum GeneralConfigType
{
	SocialJoinClubLevel,
	LastRequestJoinClubTime,
	UnlockLevelDailySpecial,
	UnlockLevelExpandBoutique,
	MysteryBoxUnlockLevel,
	MysteryBoxPickPerPeriodBase,
	MysteryBoxExtraForWeekend,
	VideoRequestLevel,
	VIdeoRequestGemReward,
	VideoRequestMinSecond,
	VideoRequestMaxSecond,
	VideoRequestOpenDialogCode,
	VideoRequestCloseDialogCode,
	VideoRequestPaidUserMinCount,
	VideoRequestPaidUserMaxCount,
	VideoRequestFreeUserMinCount,
	VideoRequestFreeUserMaxCount,
}
