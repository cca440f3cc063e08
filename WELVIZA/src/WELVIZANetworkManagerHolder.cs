/*
 * A singleton MonoBehaviour that builds the authentication controller, the request factory and the
 * network manager from a serialized config on Start, and offers request builders for inventory,
 * epochs, customization and player data. Each builder asks the factory for a request keyed by a
 * data type, sometimes with an id. It may attach form data, then queues the request on the manager
 * with a callback that logs one field of the typed answer. The manager's loading state is passed
 * on through onConnectionActive. The request methods use fields that only Initialize sets, so it
 * must run first.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Proyecto26;
using ZALVIVIA.Networking;
using WELVIZA.Networking;
using WELVIZA.Networking.ClientData;
using WELVIZA.Networking.Authentication;
using WELVIZA.Networking.Authentication.Bearer;
using SolroLix.Helpers;

public class WELVIZANetworkManagerHolder : SingletonMonoBehaviour<WELVIZANetworkManagerHolder>
{
    /// <summary>
    /// Set in the Inspector; Start hands it to Initialize, which builds nothing when it is null.
    /// </summary>
    [SerializeField] private NetworkConfig _config;

    /// <summary>
    /// These three stay null until Initialize runs, and every Request method dereferences the
    /// factory and the manager.
    /// </summary>
    private WELVIZANetworkManager _manager;
    private IServerRequestFactory _requestFactory;
    private IAuthenticationController<RequestHelper, ILoginData, IRegisterNewUserData> _authentication;
    
    public IAuthenticationController<RequestHelper, ILoginData, IRegisterNewUserData> GetAuthenticationController() => _authentication;
    /// <summary>
    /// Raised with each onLoading value that the manager reports, through SetLoadNotification.
    /// </summary>
    public event Action<bool> onConnectionActive;

    public IServerRequestFactory GetRequestFactory() => _requestFactory;
    public WELVIZANetworkManager GetNetworkManager() => _manager;
    
    private void Start()
    {
        Initialize(_config);
    }

    /// <summary>
    /// Each call builds a fresh controller, factory and manager from the given config, so a config
    /// other than the serialized one can be supplied.
    /// </summary>
    public void Initialize(INetworkConfig config)
    {
        if (config is null) return;

        // The login and register paths are fixed here; the config supplies only the request routes
        // and the base URI.
        const string LogInURL = "/auth/login-by-username";
        const string RegisterURL = "/auth/register";
        
        var authenticationPaths = new AuthenticationPaths()
        {
            Login = LogInURL,
            Register = RegisterURL
        };
        
        _authentication = new WELVIZAAuthenticationControllerCrutched(authenticationPaths);
        _requestFactory = new ServerRequestFactory(config.RequestRoutes);
        // The controller is created first because the manager takes it as an argument.
        _manager = new WELVIZANetworkManager(this, _authentication, config.BaseUri);
        _manager.onLoading += SetLoadNotification;
    }

    public void TestRegisterNewPlayer()
    {
        var testData = new RegisterUserData()
        {
            username = "username",
            password = "password",
            code = "code",
            first_name = "first_name",
            last_name = "last_name"
        };
        
        RegisterNewPlayer(testData);
    }

    public void RegisterNewPlayer(RegisterUserData registerData)
    {
        
    }

    public void TestLogIn()
    {
        var testData = new LoginData()
        {
            username = "Test1",
            password = "YOUR_PASSWORD"
        };
        
        LogIn(testData);
    }

    public void LogIn(LoginData login)
    {
        
    }

    /// <summary>
    /// When nothing is subscribed the null-conditional skips the call, so loading changes are
    /// simply dropped.
    /// </summary>
    private void SetLoadNotification(bool value) => onConnectionActive?.Invoke(value);
    
    public void Test1()
    { 
    }
    
    /// <summary>
    /// itemId fills the route through the factory; the form always sends amount 1, so each call
    /// moves a single unit to friendPlayerId.
    /// </summary>
    private void RequestTransferInventoryData(int itemId, int friendPlayerId)
    {
        var request = _requestFactory.CreateServerRequest<TransferInventoryData>(itemId);
        RequestHelperFactory.AddSimpleForm(request, new TransferInventoryData()
        {
            amount = 1,
            target_player_id = friendPlayerId
        });
        
        // No failure callback is given here, so only successful answers are logged.
        _manager.AddRequest<PutMethodAnswer>(request, result => { Debug.Log(result.updated); });
    }
    
    private void RequestAddToInventoryData(int itemId)
    {
        var request = _requestFactory.CreateServerRequest<AddToInventoryData>(itemId);
        RequestHelperFactory.AddSimpleForm(request, new AddToInventoryData()
        {
            amount = 1
        });
        
        _manager.AddRequest<PutMethodAnswer>(request, result => { Debug.Log(result.updated); });
    }
    
    private void RequestPlayerInventory()
    {
        // Called without an id, so the route takes no parameter; the callback reads
        // inventory_items, which the answer must contain.
        var request = _requestFactory.CreateServerRequest<PlayerInventory>();
        _manager.AddRequest<PlayerInventory>(request, data => { Debug.Log(data.inventory_items.Count); });
    }
    
    private void RequestEpochRoomState(int epochId)
    {
        var request = _requestFactory.CreateServerRequest<EpochRoomState>(epochId);
        // The room field is itself a JSON string: the furniture list is serialized first, e.g.
        // [{id 1 at 10,11},{id 100 at 210,35}], and that text becomes one form value.
        RequestHelperFactory.AddSimpleForm(request, new PlayerRoomCustomizationData()
        {
            room = JsonConvert.SerializeObject(new List<MasterRoomFurnitureData>
            {
                new MasterRoomFurnitureData()
                {
                    id = 1,
                    pos_x = 10,
                    pos_y = 11
                },
                new MasterRoomFurnitureData()
                {
                    id = 100,
                    pos_x = 210,
                    pos_y = 35
                }
            })
        });
        
        _manager.AddRequest<PutMethodAnswer>(request, result => { Debug.Log(result.updated); });
    }
    
    private void RequestEpochCustomization(int epochId)
    {
        var request = _requestFactory.CreateServerRequest<EpochCustomization>(epochId);
        // customization holds a JSON array with a single EpochCustomization whose EpochId matches
        // the route's epochId.
        RequestHelperFactory.AddSimpleForm(request, new PlayerCustomizationData()
        {
            customization = JsonConvert.SerializeObject(new List<EpochCustomization>
            {
                new EpochCustomization()
                {
                    EpochId = epochId,
                    Hair = "Hair",
                    Eyes = "Eyes",
                    Cloth = "Cloth",
                    BaseSkin = "BaseSkin",
                }
            })
        });
        
        _manager.AddRequest<PutMethodAnswer>(request, result => { Debug.Log(result.updated); });
    }
    
    private void RequestEpochEnemyAliveData(int epochId)
    {
        var request = _requestFactory.CreateServerRequest<EpochEnemyAliveData>(epochId);
        RequestHelperFactory.AddSimpleForm(request, new EpochEnemyAliveData()
        {
            enemy_alive = 0
        });
        
        _manager.AddRequest<PutMethodAnswer>(request, result => { Debug.Log(result.updated); });
    }
    
    private void RequestEpochCompletedData(int epochId)
    {
        var request = _requestFactory.CreateServerRequest<EpochCompletedData>(epochId);
        RequestHelperFactory.AddSimpleForm(request, new EpochCompletedData()
        {
            completed = 0
        });
        
        _manager.AddRequest<PutMethodAnswer>(request, result => { Debug.Log(result.updated); });
    }
    
    private void RequestEpochProgressData(int epochId)
    {
        var request = _requestFactory.CreateServerRequest<EpochProgressData>(epochId);
        // This collection initializer has no new, so it calls Add on the list EpochProgressData
        // already holds, giving 10, 20, 666; that property must not be null.
        RequestHelperFactory.AddSimpleForm(request, new EpochProgressData()
        {
            progress = {10, 20, 666}
        });

        // Unlike the other PUT requests, this one passes LogFailure, so server errors are logged,
        // and it reads status instead of updated.
        _manager.AddRequest<PutMethodAnswer>(request, answer => { Debug.Log(answer.status); }, LogFailure);
    }
    
    private void RequestPlayersWithEpochData(int epochId)
    {
        var request = _requestFactory.CreateServerRequest<PlayersWithEpochData>(epochId);
        _manager.AddRequest<PlayersWithEpochData>(request, data => { Debug.Log(data.players.Count); });
    }

    private void RequestEpochData(int epochId)
    {
        var request = _requestFactory.CreateServerRequest<EpochData>(epochId);
        // completed is converted to text before logging; a missing player_epoch would throw inside
        // the callback.
        _manager.AddRequest<EpochData>(request, epochData => { Debug.Log(epochData.player_epoch.completed.ToString()); });
    }
    
    private void RequestPlayerRoomCustomizationData()
    {
        // Sends the same furniture payload as RequestEpochRoomState, but on the route keyed by
        // PlayerRoomCustomizationData, with no id.
        var request = _requestFactory.CreateServerRequest<PlayerRoomCustomizationData>();

        RequestHelperFactory.AddSimpleForm(request, new PlayerRoomCustomizationData
        {
            room = JsonConvert.SerializeObject(new List<MasterRoomFurnitureData>
            {
                new MasterRoomFurnitureData()
                {
                    id = 1,
                    pos_x = 10,
                    pos_y = 11
                },
                new MasterRoomFurnitureData()
                {
                    id = 100,
                    pos_x = 210,
                    pos_y = 35
                }
            })
        });
        
        _manager.AddRequest<PutMethodAnswer>(request, result => { Debug.Log(result.updated); });
    }
    
    private void RequestPlayerCustomizationData()
    {
        var request = _requestFactory.CreateServerRequest<PlayerCustomizationData>();

        var testList = new List<CustomizationData>
        {
            new CustomizationData()
            {
                ID = 10,
                path = "path",
                status = 11,
                gender = 12,
                slot = 14
            },
            new CustomizationData()
            {
                ID = 100,
                path = "path_10",
                status = 110,
                gender = 120,
                slot = 140
            }
        };
        
        // The Customization2 wrapper makes the JSON an object, e.g.
        // {"customization":[{"ID":10,"path":"path",...},...]}, rather than a bare array.
        var jsonString = JsonConvert.SerializeObject(new Customization2{ customization = testList });
        
        // A multipart section is used here instead of a simple form because the same request also
        // carries binary avatar data.
        RequestHelperFactory.AddFormSection(request, new MultipartFormDataSection("customization", jsonString));

        // Resources.Load returns null when no Texture2D of this name is under a Resources folder,
        // and EncodeToPNG then throws; the texture must also be readable to encode.
        var texture = Resources.Load<Texture2D>("fx_new_object");
        // Encoded as PNG, as the section below labels it image/png.
        var bytes = texture.EncodeToPNG();
        
        RequestHelperFactory.AddFormSection(request, new MultipartFormDataSection("avatar", bytes, "image/png"));

        _manager.AddRequest<PutMethodAnswer>(request, result => { Debug.Log(result.updated); });
    }
    
    private void RequestOtherNetworkPlayerData(int friendPlayerId)
    {
        // friendPlayerId selects which player's public data the route fetches.
        var request = _requestFactory.CreateServerRequest<OtherNetworkPlayerData>(friendPlayerId);
        _manager.AddRequest<OtherNetworkPlayerData>(request, result => { Debug.Log(result.nickname); });
    }
    
    private void RequestSelfNetworkPlayerData()
    {
        var request = _requestFactory.CreateServerRequest<SelfNetworkPlayerData>();
        // room?.Count logs an empty value rather than throwing when the answer has no room list.
        _manager.AddRequest<SelfNetworkPlayerData>(request, result => { Debug.Log(result.room?.Count); });
    }
    
    private void RequestEpochList()
    {
        var request = _requestFactory.CreateServerRequest<EpochList>();
        // Index 1 is the second epoch, so the answer must hold at least two entries or the
        // callback throws.
        _manager.AddRequest<EpochList>(request, epochList => { Debug.Log(epochList.epoches[1].ingame_id); });
    }
    
    /// <summary>
    /// Formats the error as code and message joined by a colon, e.g. error_code 404 with message
    /// "Not found" logs "404:Not found".
    /// </summary>
    protected void LogFailure(ServerError error)
    {
        Debug.LogError($"{error.error_code}:{error.message}");
    }
}
