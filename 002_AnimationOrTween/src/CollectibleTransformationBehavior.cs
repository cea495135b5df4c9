/*
 * Transformation pickup. On hero contact it plays the hero character's transformation sound if one
 * is named, starts the transformation of its type and destroys itself through the controller. The
 * spawner may overwrite the type through Type when it loads level data.
 */
using UnityEngine;

public class CollectibleTransformationBehavior : CollectibleBehaviorBase
{
    public ContentEnums.HeroTransformationType _type = ContentEnums.HeroTransformationType.HeroTransformationBasic;
    public float _tranformationTime                 =   0f;

    public ContentEnums.HeroTransformationType Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    public void Restart()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void OnActivate()
    {
    }

    public override void OnHeroCollision(HeroController hero)
    {
        if (hero.Character.transformationSound != string.Empty)
        {
            SoundController.Instance.PlaySFX(hero.Character.transformationSound);
        }

        hero.BeginTransformation(_type);
        CollectibleController.Destroy();
    }
}
