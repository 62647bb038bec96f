/*
 * Lists trophy identifiers, grouped as general trophies, then bonus, leisure, western, pirate,
 * snow and master entries. Every value is implicit and follows declaration order, so inserting an
 * entry renumbers every later one, including any value already stored as a number.
 */
using UnityEngine;
using System;

[Serializable]
public enum TrophyReferenceId {
	SpeedFast,
	SpeedFaster,
	SpeedFastest,
	Crashes,
	PlayTime1,
	PlayTime2,
	PlayTime3,
	Loops,
	PowerCurves,
	GoldInAllLevels,
	
	CompleteBonusLevels,
	
	CompleteLeisure1,
	CompleteLeisure2,
	CompleteLeisure3,
	CowCrash,
	FerrisWheel,
	LeisureStars1,
	LeisureStars2,
	LeisureRings1,
	LeisureRings2,
	LeisureGoldInAllLevels,
	
	CompleteWestern1,
	CompleteWestern2,
	CompleteWestern3,
	WesternTown,
	IndianCamp,
	WesternStars1,
	WesternStars2,
	WesternRings1,
	WesternRings2,
	WesternGoldInAllLevels,

	CompletePirate1,
	CompletePirate2,
	CompletePirate3,
	PirateCave,
	SharkCrash,
	PirateStars1,
	PirateStars2,
    PirateRings1,
	PirateRings2,
	PirateGoldInAllLevels,
	
	CompleteSnow1,
	CompleteSnow2,
	CompleteSnow3,
	IceFishing,
	SnowMan,
	SnowStars1,
	SnowStars2,
	SnowRings1,
	SnowRings2,
	SnowGoldInAllLevels,

	CompleteMaster,
	MasterGoldInAllLevels,
}
