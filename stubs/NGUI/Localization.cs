// Stand-in for NGUI 3's Localization: no language data ships, so a key stands for its text.
public static class Localization {
	public static string Get (string key) {
		return key;
	}
}
