// Stand-in for the AdColony Unity sample's ADCVideoZoneType (declared in its ADCAdManager.cs), the kind of a video zone.
public enum ADCVideoZoneType { }
