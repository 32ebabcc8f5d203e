/*
 * Holds the ship shown on the repair screen and a list of ships under repair, and each frame asks
 * every ship in that list to update its repair time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipRepair : MonoBehaviour
{
    public ShipsInfo _Ship;
    public static ShipRepair ShipRepairInstance;
    public Time_HHMMSS RepairTime;
    public float remaingSecounds;
    public UILabel Numberic_time;
    public UILabel Costlable;
    public UISprite Healthbar;
    public UITexture shiptexture;


    public UILabel ShipName;
    public float CurrentShipHealth;
    public float FillingHealth;
    public float Temp;

    public GameObject repairbutton;
    public bool moving = false;

    public GameObject Bot;
    public List<ShipsInfo> ShipsUnderRepair = new List<ShipsInfo>();//---- list of ships under repair which are in the ShipRepair class

    void Awake()
    {
        // The static instance points at the most recently awakened ShipRepair.
        ShipRepairInstance = this;
    }

    void Update()
    {
        if (_Ship.inRepair && _Ship.Repairtimer != null)
        {
        }

        // This runs every frame, so ships in ShipsUnderRepair are updated until they are removed.
        for (int i = 0; i < ShipsUnderRepair.Count; i++)
        {
            ShipsUnderRepair[i].SetRepairTime();
        }


    }




    public void SetShip(ShipsInfo _ship)
    {
        _Ship = _ship;
    }

    public void SetShipStatus(ShipsInfo _ship)
    {
        _Ship = _ship;
    }
}
