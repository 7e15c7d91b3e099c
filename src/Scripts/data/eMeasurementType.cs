namespace EldaDor
{
	public enum eMeasurementType
	{
		MetersOrFeet,
		KilometersOrMiles,
		KilometersOrMilesPerHour,
		CentimetersOrInches,
		KilogramsOrPounds,
	}
}
