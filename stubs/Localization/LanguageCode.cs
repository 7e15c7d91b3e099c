// Stand-in for the M2H Localization kit's LanguageCode (the languages this game ships).
public enum LanguageCode
{
	NoLanguage,
	EN,
	FR,
	DE,
	IT,
	ES,
	PT,
	RU,
	JA,
	KO,
	ZH,
}
