/// <summary>
/// The game's enums; those walked by index keep the order their callers rely on.
/// </summary>
public enum SuportedLanguages { EN, FR, ES, DE, IT, PT }

public enum GeneralControlType { Normal, Simulation }

/// <summary>
/// The third value is shown as knots.
/// </summary>
public enum Metrics { Metric, Imperial, Knots }

/// <summary>
/// Value 0 (Keyboard) is skipped by the settings arrows.
/// </summary>
public enum InputOptions { Keyboard, Arrows, Tilt, Joystick }

/// <summary>
/// The names are also text ids (SettingsPopup shows them through TextLoaderManager).
/// </summary>
public enum QualityLevel { Low, Medium, High }

/// <summary>
/// One value per entry of PlanesCharacteristics.planesCharacteristics, in the same order.
/// </summary>
public enum PlaneName
{
    Fokker, Bombardier, Embraer195, SupermarineSpitfire, AirbusA350, Boeing777, Antonov, Boeing747,
    AirbusA380, Concorde, MIG29, EurofighterTyphoon, F22Raptor, BlackBird, B2Bomber, BoeingB52Stratofortress
}

/// <summary>
/// "Button_&lt;id&gt;" in the dollars shop buys the product with that value.
/// </summary>
public enum ShopProductNames { TraineePackHard, AdsFree, BuyAllPlanes, CherstmasPack, HollidayPack }

public enum PurchaseStatus { Complete, Failed }

/// <summary>
/// Exactly the airports of Resources/AirportsProperties.
/// </summary>
public enum AirportsEnum { SanFrancisco, Oakland, LosAngeles, LasVegas, Seattle, Denver, Chicago, NewYork, London }

public enum AchievementName { achievement_trying_new_things, achievement_i_like_planes }

public enum ClippingType { SeatBeltBlinking, LangingGearBlinking, AltitudeTextBlinking, GroundTextBlinking }

public enum DrivingPhase { AirportDriving, Landing, Flying }

public enum FailedCause { Crash }

public enum FreeCoinsCategory { InstallGame }

public enum GarageCameraPosition { Default, RightWing, LeftWing, Tail, Body }

public enum LandingType { Manual, Autoland }

public enum LoadGameOptions { NewGame, CrashedOnDestination, CrashedAnywhere }

public enum LoadingType { Interface }

public enum InterfaceLoadingType { UseInterfaceAnimation, UseLoadingScreen }

public enum MoveTween { MoveTo }

public enum Operation { Save, Load }

public enum ServicesPointType { SelectMission, TakeOff, MissionComplete }

public enum ShowOneTime { CloseButtonSelectmission, TutorialSkipTime, TutorialGotoTakeOff, TutorialTakeOff }

public enum SoundEffectType { AirBrake, Turbulence }

/// <summary>
/// Each name is also the clip path under Resources/Sounds/.
/// </summary>
public enum SoundNames { ButtonGenericTap, WarningAltitude, Announcement }

public enum StartLocation { Game }

public enum Wheels { Front, BackLeft, BackRight }

public enum SceneNames { TitleScreen, Garage, Game, ARScene, MultiplayerWaiting, MultiplayerGame }

public enum GUIInterfaceNames
{
    TitleScreenInterface, GarageInterface, BuyPlanesInterface, CustomizeInterface, CustomizeTextInterface,
    CustomizePaintInterface, InGameInterface, ARInterface, MultiplayerInterface, MultiplayerWaitingInterface
}

public enum PopupNames
{
    ParentPopup, SelectMissionPopup, BuyAllPlanesPopup, CalibrateTiltPopup, ClaimPrizePopup, DailyRewardPopup, DollarsShopPopup, MapPopup,
    MultiplayerErrorPopup, MultiplayerLevelCompletePopup, MultiplayerLevelFailPopup, MultiplayerMapPopup,
    MultiplayerPausePopup, PrivateRoomErrorPopup, SOSPopup, SaveLoadCloudPopup, SpecialMissiosPopup, StatisticsPopup,
    SubscribePopup, SubscriptionPopup, TutorialGotoTakeOff, TutorialTakeOff
}

/// <summary>
/// Ids of the rows of Resources/XML/GameTextXML.
/// </summary>
public enum TextIds
{
    Apply, Body, Buy, Cancel, ChangePlane, Cloud, Coins, ColorText, Connected, Connecting, ConnectionErrorBody,
    ConnectionErrorTitle, Continue, ControlType, CoolGames, Create, Credits, Customize, DailyReward, Discard,
    Disconnected, FailedToConnect, Fly, Free, Game, GetMoney, Graphics, Ground, Install, JobComplete, JobFailed, Jobs,
    Join, Language, Left, Load, Login, Map, Name, No, Normal, NotConnectingPrivateRoom, Paint, Play, Points,
    PrivacyPolicy, Private, PrivateRoomErrorText, Random, Range, Register, RemoveAds, Rescue, Resolution,
    RestorePurchase, Right, Room, RoomName, RoomShareText, Save, SeaLevel, Seats, Select, Settings, Share, ShareRoom,
    Shop, Simulation, Speed, Statistics, SteeringMode, Tail, TakeALookAtMoreGames, Text, TiltCalibrateInfo1,
    TiltCalibrateInfo2, TiltSensitivity, TopSpeed, Units, Video, Volume, Waiting, Watch, Weight, Wing, Write, Yes,
    Your, YourProgressWillBeLost
}
