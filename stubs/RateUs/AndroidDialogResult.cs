// Stand-in for the Android plugin's dialog answers: plain enum.
public enum AndroidDialogResult {
	RATED,
	REMIND,
	DECLINED
}
