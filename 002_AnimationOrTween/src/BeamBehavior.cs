/*
 * Damages objects inside a trigger volume at a fixed interval. Trigger callbacks add each
 * overlapping DestructableObjectBehavior once to _damageList. Every _expositionDamageRate seconds,
 * Update calls CauseDamage, which hits only one hittable object (the one with the lowest z) and
 * then empties the list, so each interval works from fresh overlaps.
 */
using UnityEngine;

public class BeamBehavior: MonoBehaviour
{
    private BetterList<DestructableObjectBehavior> _damageList;
    private float _expositionDamageTimer = 0.0f;
    private float _damage = 1.0f;
    private float _expositionDamageRate = 0.1f;


	// Use this for initialization
	void Start () {
        _damageList = new BetterList<DestructableObjectBehavior>();

	}
	
	// Update is called once per frame
	void Update () 
	{
	    _expositionDamageTimer += Time.deltaTime;
        // The timer resets to zero instead of subtracting the rate, so leftover time is lost: with
        // 0.016 s frames it reaches 0.112 on the seventh frame, fires, and starts again from 0.
        if (_expositionDamageTimer > _expositionDamageRate)
	    {
	        _expositionDamageTimer = 0.0f;
            CauseDamage();
        }
	   
	}

    public void CauseDamage()
    {
        _damageList.Sort(CompareDestructable);

        for (int i = 0; i < _damageList.size; i++)
        {
            DestructableObjectBehavior des = _damageList[i];

            if (des != null && des.HittableByBullets)
            {
                des.NotifyDamage(_damage);
                break;
            }
        }

        // The trigger events list again what still overlaps, so one that left is not damaged.
        _damageList.Clear();
    }

    public void Play()
    {
        _expositionDamageTimer = 0;
    }


    private void OnTriggerStay(Collider other)
    {
        RegisterDamage(other);
    }

    private void OnTriggerEnter(Collider other)
    {
        RegisterDamage(other);
    }

    private void RegisterDamage(Collider other)
    {
        DestructableObjectBehavior des = other.GetComponent<DestructableObjectBehavior>();

        if (des != null && !_damageList.Contains(des))
        {
            _damageList.Add(des);

        }
    }

    private static int CompareDestructable(DestructableObjectBehavior x, DestructableObjectBehavior y)
    {
        if (x == null)
        {
            // Null entries sort first, and this includes objects destroyed since they were added,
            // which Unity compares equal to null; the loop in CauseDamage then skips them.
            return y == null ? 0 : -1;
        }

        if (y == null)
        {
            return 1;
        }

        return x.gameObject.transform.position.z.CompareTo(y.gameObject.transform.position.z);

    }
    }
