/*
 * Wraps the server's inventory response: a list of InventoryItem entries plus an optional response
 * time, read by RequestPlayerInventory.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Proyecto26;
using ZALVIVIA.Networking;
using WELVIZA.Networking;
using WELVIZA.Networking.Authentication;
using WELVIZA.Networking.Authentication.Bearer;

public class PlayerInventory
{
    public List<InventoryItem> inventory_items { get; set; }
    public DateTime? response_time { get; set; }
}
