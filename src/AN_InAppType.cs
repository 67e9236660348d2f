/// <summary>
/// In-app product kinds: consumable, non-consumable or subscription, stored as int values.
/// </summary>
public enum AN_InAppType : int {  Consumable, NonConsumable, Subscription}
