public static class LC
{
	// No texts are shipped: a key is shown as it is.
	public static string T(int id)
	{
		return T("$" + id);
	}

	public static string T(string key)
	{
		return key;
	}
}
