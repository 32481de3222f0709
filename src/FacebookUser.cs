	
	/// <summary>
	/// Plain data holder: name parts, an id and an installed flag, without logic.
	/// </summary>
	public class FacebookUser
	{
		public string first_name;
		public string last_name;
		public string id;
		public string name;
		public bool installed;
	}
