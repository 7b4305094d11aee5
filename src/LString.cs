/// <summary>
/// Groups the text identifiers used by the game's interface as public static string fields, so
/// callers read them by name instead of typing string literals. They cover score and result
/// screens, menu buttons, game modes, car stats and parts, track settings, options, race
/// statistics, timing labels, loading and calibration. Each value equals its field name, except
/// LANG_ID, whose value is lower case. The class has no methods or state beyond these fields, so it
/// never needs an instance.
/// </summary>
public class LString
{
    public static string LANG_ID = "lang_id";
	public static string YOUR_SCORE = "YOUR_SCORE";
	public static string NEW_RECORD = "NEW_RECORD";
	public static string BEST_SCORE = "BEST_SCORE";
	public static string CONTINUE = "CONTINUE";
	public static string MAIN_MENU = "MAIN_MENU";
	
	public static string RETRY = "RETRY";
	
	public static string BUY = "BUY";
	public static string PLAY = "PLAY";
	public static string BACK = "BACK";
	public static string EQUIP = "EQUIP";
	public static string NO_ENOUGH_MONEY = "NO_ENOUGH_MONEY";
	public static string SPEED_UP = "SPEED_UP";
	public static string SLOW_DOWN = "SLOW_DOWN";
	
	public static string ENDLESS = "ENDLESS";
	public static string TIME_TRIAL = "TIME_TRIAL";
	public static string ONE_WAY = "ONE_WAY";
	public static string TWO_WAY = "TWO_WAY";
	
	public static string SPEED = "SPEED";
	public static string HANDLING = "HANDLING";
	public static string BRAKING = "BRAKING";
	
	public static string PAINT = "PAINT";
	public static string WHEELS = "WHEELS";
	public static string UPGRADE = "UPGRADE";
	public static string BODY = "BODY";
	public static string FACILITY = "FACILITY";
	public static string WINDOW = "WINDOW";
	public static string RIMS = "RIMS";
	
	public static string COUNTRY = "COUNTRY";
	public static string TOWN = "TOWN";
	public static string DESERT = "DESERT";
	public static string SNOW = "SNOW";
	
	public static string LOCKED = "LOCKED";
	public static string PRICE = "PRICE";

	public static string SETTINGS = "SETTINGS";
	public static string MUSIC = "MUSIC";
	public static string SOUNDS = "SOUNDS";
	public static string SENSITIVITY = "SENSITIVITY";
	public static string ACCELERATION = "ACCELERATION";

	public static string GARAGE = "GARAGE";

	public static string TOTAL_DISTANCE = "TOTAL_DISTANCE";
	public static string CLOSE_OVERTAKES = "CLOSE_OVERTAKES";
	public static string HIGH_SPEED = "HIGH_SPEED";
	public static string OPOSITE_LINE = "OPOSITE_LINE";

	public static string TOTAL = "TOTAL";
	public static string TIME_LEFT = "TIME_LEFT";
	public static string TIME_BONUS = "TIME_BONUS";
	public static string MANUAL = "MANUAL";
	public static string AUTOMATIC = "AUTOMATIC";
	public static string TIME_OUT = "TIME_OUT";

	public static string LOADING = "LOADING";

	public static string CALIBRATE = "CALIBRATE";
	public static string CALIBRATED = "CALIBRATED";
	public static string CALIBRATING = "CALIBRATING";
}
