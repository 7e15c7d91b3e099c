// Device classes from the weakest to the strongest; RRQualitySettings picks its preset by them.
public enum eDeviceClass
{
	FIRESTICK_LOW,
	FIRESTICK_HIGH,
	ANDROID_LOW,
	ANDROID_MED,
	ANDROID_MEDHIGH,
	ANDROID_HIGH,
	ANDROID_HIGH_PLUS,
	ANDROID_ULTRA,
	ANDROID_ULTRA_PLUS,
}
