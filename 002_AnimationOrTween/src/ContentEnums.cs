/*
 * Enums for hero transformations and zombie behaviours. Count marks the end of the transformations
 * the spawner cycles through, from Mecha to LawMower.
 */
using UnityEngine;

public class ContentEnums {
	public enum HeroTransformationType
	{
		None,
		HeroTransformationBasic,
		HeroTransformationMecha,
		HeroTransformationLawMower,
        Count,
		HeroTransformationHoverBike,
        HeroTransformationAny,
        HeroTransformationGoldDigger
	}

    
    public enum ZombieBehaviorType
    {
        Wanderer,
        Band,
        Football,
        Burning,
        Boomer,
        Any,
        None
    }

};
