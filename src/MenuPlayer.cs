/*
 * Shows the menu character holding the chosen weapon. ActiveGun(type) records the type and
 * restarts a coroutine. The coroutine hides every weapon's player and store objects, fires the
 * Equip animator trigger, waits equipTime seconds, then shows the objects of each entry whose Type
 * matches. OnEnable fetches the Animator once and equips currentWeapon again, so re-enabling the
 * object restores the same weapon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FPSWeapons;
 

public class MenuPlayer : MonoBehaviour
{
    Animator anim;
    /// <summary>
    /// ActiveGun sets this field, and the coroutine reads it only after the wait, so the weapon
    /// shown is whichever type was set last.
    /// </summary>
    [SerializeField] InventoryType currentWeapon;
    [SerializeField] List<Weapons> weapons;
    [SerializeField] Transform nextWeaponTransform;
    [SerializeField] Transform prevWeaponTransform;

    [Range(0f, 5f)]
    [SerializeField] float equipTime = 1f;

	// Use this for initialization
	void OnEnable(){
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
        ActiveGun(currentWeapon);
	}


    public void ActiveGun(InventoryType type)
    {
        currentWeapon = type;
        // Stops an equip still waiting, so only the latest one shows its weapon.
        StopAllCoroutines();
        StartCoroutine(ActiveGun());
    }

    IEnumerator ActiveGun()
    {
        // Objects are switched off only while they are active, and missing references are skipped.
        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i].PlayerObject)
            {
                if (weapons[i].PlayerObject.activeInHierarchy)
                {
                    weapons[i].PlayerObject.SetActive(false);
                }
            }
            if (weapons[i].StoreObject)
            {
                if (weapons[i].StoreObject.activeInHierarchy)
                {
                    weapons[i].StoreObject.SetActive(false);
                }
            }
        }
        // The trigger fires before the wait, so the equip animation plays while no weapon is
        // visible.
        anim.SetTrigger("Equip");
        yield return new WaitForSeconds(equipTime);
        for (int i = 0; i < weapons.Count; i++)
        {
            // Every entry with the matching type is shown, so duplicate entries all appear.
            if (weapons[i].Type.Equals(currentWeapon))
            {
                if (weapons[i].PlayerObject)
                {
                    weapons[i].PlayerObject.SetActive(true);
                }
                if (weapons[i].StoreObject)
                {
                    weapons[i].StoreObject.SetActive(true);
                }
            }
        }
        StopCoroutine(ActiveGun());
    }



    void NextWeapon()
    {
        // GetHashCode on an enum returns its underlying integer, so list positions are matched to
        // enum values. For example, a value of 2 gives index 3, which is clamped to Count - 1 when
        // it runs past the end.
        int index = currentWeapon.GetHashCode();
        index++;
        print("Index next:"+index);
        if (index >= weapons.Count)
        {
            index = weapons.Count - 1;
        }
        if (weapons[index].StoreObject)
        {
            weapons[index].StoreObject.SetActive(true);
            weapons[index].StoreObject.transform.position = nextWeaponTransform.position;
        }
    }

    void PreviousWeapon()
    {
        int index = currentWeapon.GetHashCode();
        index--;
        print("Index :"+index);
        // Going below zero wraps round to the last entry, whereas NextWeapon clamps at the end.
        if (index < 0)
        {
            index = weapons.Count - 1;
        }
        if (weapons[index].StoreObject)
        {
            weapons[index].StoreObject.SetActive(true);
            weapons[index].StoreObject.transform.position = prevWeaponTransform.position;
        }
        
    }

    #region class Weapons
    [System.Serializable]
    class Weapons{
        [SerializeField] string name;
        public InventoryType Type;
        public GameObject PlayerObject;
        public GameObject StoreObject;
    }
    #endregion
}
