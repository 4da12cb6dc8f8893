/*
 * The mobile store back end (app store purchases). InAppPurchaseWrapper disables it and uses
 * InAppPurchase_Steam; with no mobile store here it owns nothing and describes nothing (the base
 * class answers).
 */
public class InAppPurchase_Unity : InAppPurchaseInterface
{
}
