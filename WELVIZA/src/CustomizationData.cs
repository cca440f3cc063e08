/*
 * Holds one customization entry as public fields, which Newtonsoft.Json writes into the
 * customization form field that the network holder sends.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Proyecto26;
using ZALVIVIA.Networking;
using WELVIZA.Networking;
using WELVIZA.Networking.Authentication;
using WELVIZA.Networking.Authentication.Bearer;

public class CustomizationData
{
    public int ID;
    public string path;
    public int status;
    public int gender;
    public int slot;
}
