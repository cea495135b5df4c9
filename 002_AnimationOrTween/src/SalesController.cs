/*
 * Lazily created singleton. The Instance getter constructs one when none exists, and the
 * constructor registers only the first object built, so later constructions leave Instance
 * unchanged.
 */
using UnityEngine;
using System;


public class SalesController
{
    private static SalesController _instance;

    public System.Action BuyResult;

    public SalesController()
    {
        if (_instance != null)
        {
            return;
        }
        else
        {
            _instance = this;
        }
    }


    public static SalesController Instance
    {
        get
        {
            if (_instance == null)
            {
                new SalesController();
            }
            return SalesController._instance;
        }

    }


    #region Billing related

    static void PerformBuy()
    {
    }

    #endregion
}
