namespace VspdDTU;

/// <summary>
/// Plain record for one device. Setters accept null and store values unchanged, so callers must
/// check for null themselves.
/// </summary>
public class DevInfo
{
	private string ce;

	private string cf;

	private string cg;

	private string ch;

	public string Identifier
	{
		get
		{
			return ce;
		}
		set
		{
			ce = value;
		}
	}

	public string showID
	{
		get
		{
			return cf;
		}
		set
		{
			cf = value;
		}
	}

	public string Name
	{
		get
		{
			return cg;
		}
		set
		{
			cg = value;
		}
	}

	public string number
	{
		get
		{
			return ch;
		}
		set
		{
			ch = value;
		}
	}
}
