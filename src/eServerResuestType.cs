public enum eServerResuestType
{
	postdata,
	getdata
}
