/*
 * Shared enums for frisbee identity, render order, menu and frisbee-select states, gestures,
 * controls, medals, level flow and purchase kinds. All are marked serializable. Most rely on
 * implicit numbering, so a member's stored integer value depends on its position.
 */
using System;

// Determines some core properties of the frisbee, such as it's model, color etc.....
[Serializable]
public enum FrisbeeReferenceId{
	/// <summary>
	/// Values are implicit: None is 0 and Frisbee001 to Frisbee094 are 1 to 94.
	/// </summary>
	None,
	Frisbee001, Frisbee002, Frisbee003, Frisbee004, Frisbee005, Frisbee006, 
	Frisbee007, Frisbee008, Frisbee009, Frisbee010, Frisbee011, Frisbee012, 
	Frisbee013, Frisbee014, Frisbee015, Frisbee016, Frisbee017, Frisbee018, 
	Frisbee019, Frisbee020, Frisbee021, Frisbee022, Frisbee023, Frisbee024, 
	Frisbee025, Frisbee026, Frisbee027, Frisbee028, Frisbee029, Frisbee030, 
	Frisbee031, Frisbee032, Frisbee033, Frisbee034, Frisbee035, Frisbee036, 
	Frisbee037, Frisbee038, Frisbee039, Frisbee040, Frisbee041, Frisbee042, 
	Frisbee043, Frisbee044, Frisbee045, Frisbee046, Frisbee047, Frisbee048, 
	Frisbee049, Frisbee050, Frisbee051, Frisbee052, Frisbee053, Frisbee054, 
	Frisbee055, Frisbee056, Frisbee057, Frisbee058, Frisbee059, Frisbee060, 
	Frisbee061, Frisbee062, Frisbee063, Frisbee064, Frisbee065, Frisbee066, 
	Frisbee067, Frisbee068, Frisbee069, Frisbee070, Frisbee071, Frisbee072, 
	Frisbee073, Frisbee074, Frisbee075, Frisbee076, Frisbee077, Frisbee078, 
	Frisbee079, Frisbee080, Frisbee081, Frisbee082, Frisbee083, Frisbee084, 
	Frisbee085, Frisbee086, Frisbee087, Frisbee088, Frisbee089, Frisbee090, 
	Frisbee091, Frisbee092, Frisbee093, Frisbee094,
   	/// <summary>
   	/// The bonus levels sit between Frisbee094 and Frisbee095, so they take 95 to 104, and adding
   	/// or moving a member here shifts every value after it.
   	/// </summary>
   	BonusLevel1, BonusLevel2, BonusLevel3, BonusLevel4, BonusLevel5, BonusLevel6, 
	BonusLevel7, BonusLevel8, BonusLevel9, BonusLevel10,
	/// <summary>
	/// Frisbee095 is 105, not 95, because the ten bonus levels come before it.
	/// </summary>
	Frisbee095, Frisbee096, Frisbee097, Frisbee098, Frisbee099,
};

[Serializable]
public enum RenderQueue {
	/// <summary>
	/// The first four values match Unity's built-in render queues. Lower values draw first, so each
	/// later entry draws over the earlier ones.
	/// </summary>
	Background = 1000,
	Geometry = 2000,
	Transparent = 3000,
	BehindOverlay = 3900,
	StatsBox = 3980,
	Overlay = 4000,
	/// <summary>
	/// This sits one step below LevelBar (4020), so the badge text draws just before the level bar
	/// and after everything at Overlay.
	/// </summary>
	FrisbeeSelectBadgeText = 4019,
	LevelBar = 4020,
	LevelText = 4030,
	LevelBarGlow = 4040,
	FrisbeePopupBack = 4100,
	FrisbeePopupDiscShadows = 4110,
	FrisbeePopupNameAndDiscs = 4120,
}

[Serializable]
public enum LevelType{
	Normal,
	UnlockedByPlayerLevel
}


[Serializable]
public enum GenericMenuButton{
	None,
	Back,
	ArrowLeft,
	ArrowRight,
	Home,
	Exit
}

[Serializable]
public enum FrisbeeSelectState{
	Hidden,
	AnimatingIn,
	AnimatingOut,
	Idle,
	Touched,
	Decellerating,
	SnappingBack,
}


[Serializable]
public enum Gesture {
	None,
	SwipeLeft,
	SwipeRight,
	SwipeUp,
	SwipeDown,
};

[Serializable]
public enum ControlScheme {
	Tap,
	Tilt,
}

[Serializable]
public enum Medal {
	None,
	Bronze,
	Silver,
	Gold,
};

[Serializable]
public enum MenuCamState {
	Idle,
	Popup,
	Moving
}

[Serializable]
public enum LevelState{
	None,
	ShowingLevelStartScreen,
	Playing,
	ShowingLevelEndScreen,
	ShowingTutorial
}

[Serializable]
public enum InAppPurchaseType {
	Coins,
	AdFree
}
