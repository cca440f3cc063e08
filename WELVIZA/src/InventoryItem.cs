/*
 * Describes one inventory item as the server returns it, with name, in-game id and amount; each
 * nullable date stays null when the JSON omits it or sends null.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Proyecto26;
using ZALVIVIA.Networking;
using WELVIZA.Networking;
using WELVIZA.Networking.Authentication;
using WELVIZA.Networking.Authentication.Bearer;

public class InventoryItem
{
    public string name { get; set; }
    public int ingame_id { get; set; }
    public int amount { get; set; }
    public DateTime? last_collect_date { get; set; }
    public DateTime? last_transfered_date { get; set; }
    public DateTime? last_received_date { get; set; }
}
