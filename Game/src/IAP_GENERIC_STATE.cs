// The outcome MGIAP reports for a purchase or a restore.
public enum IAP_GENERIC_STATE
{
	succeeded,
	failed,
	deferred,
	restored
}
