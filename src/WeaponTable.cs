/*
 * Collects weapon tuning values as constants and static fields, grouped by prefix into damage,
 * projectile speed, reload time, automatic fire, pushback, camera shake, recoil and per-weapon
 * extras. It also defines AttackInfo, a value type that bundles one hit's damage, owner, direction
 * and weapon type. Const members are compiled into the code that reads them. The static fields,
 * including the arrays and EGG_THROW_FORCE, are stored here and can be reassigned or altered at
 * runtime.
 */
using UnityEngine;

public class WeaponTable
{
	/// <summary>
	/// Being a struct, AttackInfo is copied on assignment, but weaponOwner is a reference, so every
	/// copy points at the same PlayerController.
	/// </summary>
	public struct AttackInfo
	{
		public PlayerController weaponOwner;
		public float damage;
		public float direction;
		public PlayerType.CharacterType weaponType;	
	
		public AttackInfo(float dmg, PlayerController aPlayerID, float direction, PlayerType.CharacterType aWeaponType)
		{
			weaponOwner = aPlayerID;
			damage = dmg;
			// The parameter shares the field's name, so this. is required; without it the
			// parameter would be assigned to itself and the field would stay unassigned.
			this.direction = direction;
			weaponType = aWeaponType;
		}
	}
	
	public const float DAMAGE_DOUBLE_ARROW = 50f;
	public const float DAMAGE_MINE = 200f; 
	public const float DAMAGE_KATANA = 50f;
	public const float DAMAGE_NUKE = 200f;
	public const float DAMAGE_YETI = 25f;
	/// <summary>
	/// Unlike the other damage values this is a static field, so it can change at runtime.
	/// </summary>
	public static float DAMAGE_PUMPKIN = 50f;
	
	public const float SPEED_DOUBLE_ARROW = 30f;
	public const float SPEED_BLACK_HOLE = 40f;
	public const float SPEED_FLAME_THROWER = 15f;
	public const float SPEED_MINE = 0f;
	public const float SPEED_BOOMERANG = 25f;
	public const float SPEED_LASER = 100f;
	public const float SPEED_EGG = 20f;
	public const float SPEED_MINIGUN = 20f;
	public const float SPEED_CATANA = 20f;
	public const float SPEED_NUKE = 10f;
	public const float SPEED_PUMPKIN = 13f;
	
	
	public const float RELOAD_ARROW = 0.2f;
	public const float RELOAD_DOUBLE_ARROW = 0.1f;
	public const float RELOAD_SHOTGUN = 0.8f;
	public const float RELOAD_BLACK_HOLE = 0.7f;
	public const float RELOAD_MAGE_ELECTRICITY = 0.1f;
	public const float RELOAD_FLAME_THROWER = 0f;
	/// <summary>
	/// Static rather than const, like DAMAGE_PUMPKIN, so the mine's reload can be changed at
	/// runtime.
	/// </summary>
	public static float RELOAD_MINE = 1f;
	public const float RELOAD_LASER = 1.5f;
	public const float RELOAD_EGG = 1f;
	public const float RELOAD_ZOMBIE_PUKE = 0f;
	public const float RELOAD_SHURIKEN = 0.8f;
	public const float RELOAD_NUKE = 2f;
	public const float RELOAD_PUMPKIN = 0.5f;
	public const float RELOAD_PANDA = 1f;
	public const float RELOAD_SNOWMAN = 0.8f;
	
	/// <summary>
	/// Only the machine arrow, flame thrower and zombie puke are marked automatic in this group.
	/// </summary>
	public const bool AUTOMATIC_ARROW = false;
	public const bool AUTOMATIC_DOUBLE_ARROW = false;
	public const bool AUTOMATIC_SHOTGUN = false;
	public const bool AUTOMATIC_BLACK_HOLE = false;
	public const bool AUTOMATIC_MACHINE_ARROW = true;
	public const bool AUTOMATIC_FLAME_THROWER = true;
	public const bool AUTOMATIC_MINE = false;
	public const bool AUTOMATIC_BOOMERANG = false;
	public const bool AUTOMATIC_LASER = false;
	public const bool AUTOMATIC_EGG = false;
	public const bool AUTOMATIC_ZOMBIE_PUKE = true;
	public const bool AUTOMATIC_CATANA = false;
	public const bool AUTOMATIC_SHURIKEN = false;
	public const bool AUTOMATIC_NUKE = false;
	public const bool AUTOMATIC_PUMPKIN = false;
	public const bool AUTOMATIC_PANDA = false;
	public const bool AUTOMATIC_SNOWMAN = false;
	
	/// <summary>
	/// Twenty-one entries read by position, indices 0 to 20, and any other index throws
	/// IndexOutOfRangeException; the elements can be changed at runtime by any code that reaches
	/// this shared array.
	/// </summary>
	public static float[] PUSHBACK = {6.5f, 10f, 5f, 5f, 10f, 5f, 1f, 5f, 5f, 2f, 30f, 5f, 5f, 10f, 50f, 15f, 0f, 8f, 0f, 0f, 0f};
	
	public const float CAMERASHAKE_ARROW = 0f;
	public const float CAMERASHAKE_DOUBLE_ARROW = 0f;
	public const float CAMERASHAKE_SHOTGUN = 1.5f;
	public const float CAMERASHAKE_BLACK_HOLE = 1f;
	public const float CAMERASHAKE_MACHINE_ARROW = 1f;
	public const float CAMERASHAKE_FLAME_THROWER = 0f;
	public const float CAMERASHAKE_MINE = 0f;
	public const float CAMERASHAKE_BOOMERANG = 0f;
	public const float CAMERASHAKE_LASER = 0f;
	public const float CAMERASHAKE_EGG = 0f;
	public const float CAMERASHAKE_ZOMBIE_PUKE = 1.5f;
	public const float CAMERASHAKE_CATANA = 1f;
	public const float CAMERASHAKE_SHURIKEN = 1f;
	public const float CAMERASHAKE_NUKE = 3f;
	public const float CAMERASHAKE_PUMPKIN = 0f;
	public const float CAMERASHAKE_PANDA = 1f;
	public const float CAMERASHAKE_SNOWMAN = 0f;
	
	
	public const float RECOIL_ARROW = 0f;
	public const float RECOIL_DOUBLE_ARROW = 0f;
	public const float RECOIL_SHOTGUN = 20f;
	public const float RECOIL_BLACK_HOLE = 0f;
	public const float RECOIL_MACHINE_ARROW = 3f;
	public const float RECOIL_FLAME_THROWER = 0f;
	public const float RECOIL_MINE = 0f;
	public const float RECOIL_BOOMERANG = 0f;
	public const float RECOIL_LASER = 5f;
	public const float RECOIL_EGG = 0f;
	public const float RECOIL_ZOMBIE_PUKE = 4f;
	public const float RECOIL_CATANA = 0f;
	public const float RECOIL_SHURIKEN = 5f;
	public const float RECOIL_NUKE = 0f;
	public const float RECOIL_PUMPKIN = 0f;
	public const float RECOIL_PANDA = 0f;
	public const float RECOIL_SNOWMAN = 5f;
	
	
	public const float SIZE_SHOTGUN_PARTICLE = 0.3f;
	public const float GROW_SPEED_BLACK_HOLE = 0.3f;
	
	public const float BANANA_STUN_PERIOD = 2f;
	public const float BANANA_TRAIL_LENGTH_L2 = 0.12f;
	
	public const float YOFFSET_MACHINE_ARROW = 0.3f;
	
	public const float GRAVITY_MINE = 15f;
	public const float ACTIVATE_TIMEOUT_MINE = 1f;
	public const float ACTIVATE_CAMERASHAKE_MINE = 2f;
	
	public const float ACTIVATE_TIMEOUT_LASER = 1f;
	public const float ACTIVATE_CAMERASHAKE_LASER = 1f;
	public const float ACTIVATE_TIMEOUT_DISTANCE_LASER = 1.5f;
	public const float LINE_WIDTH_LASER = 0.3f;
	public const float ACTIVE_TIME_LASER = 0.1f;
	
	public const float ACTIVATE_TIMEOUT_EGG = 1f;
	/// <summary>
	/// Vector3 is a struct, so reading this field yields a copy; changing a component of that copy
	/// leaves the stored force untouched, while assigning the field itself replaces it.
	/// </summary>
	public static Vector3 EGG_THROW_FORCE = new Vector3(4, 2.5f, 0f);
	public const float ACTIVATE_CAMERASHAKE_EGG = 2f;
	public const float TRIGGER_RADIUS_EGG = 1.5f;
	public const float SQR_EXPLODE_VELOCITY = 2.5f;
	public const float EGG_THROW_Y_POSITION = 0.2f;
	
	/// <summary>
	/// 1E+13f is a float, which keeps only about seven significant digits at this magnitude.
	/// </summary>
	public static float FINAL_RADIUS_NUKE = 1E+13f;
	public static float NUKE_CAMERA_SHAKE_TIME = 0.5f;
	public static float BIG_WEAPON_CAMERA_SHAKE_TIME = 0.5f;
	
	public static float LOCAL_VELOCITY_ZOMBIE_PUKE_INITAL = 25f; 
	public static float LOCAL_VELOCITY_CANDY_INITIAL = 20f;
	public static float EMISSION_ZOMBIE_PUKE_INITIAL = 30f;
	public static float EMISSION_CANDY_INITIAL = 2f;
	
	
	public const float GRIZZLY_TRIGGER_DEACTIVATE_TIMEOUT = 0.5f;
	public const float PANDA_TRIGGER_DEACTIVATE_TIMEOUT = 0.2f;
	public const float RELOAD_SOUND_TIMEOUT_GNOME = 0.8f;
	
	public const float KNIGHT_HEAVY_CHARGETIME = 0.8f;
	public const float KNIGHT_HEAVY_CAMERASHAKE = 0.9f;
	
	public static float PUMPKIN_HEALT = 200f;
	public static float PUMPKIN_LAND_CAMERA_SHAKE = 1f;
	public static float PUMPKIN_EXPLOSION_RADIUS = 2f;
	public static float PUMPKIN_EXPLODE_DELAY = 0.8f;
	public static float PUMPKIN_EXPLODE_DIFF = 0.3f;
	public const float PUMPKIN_ACCEL_TO_PERCENT = 0.3f;
	public const float PUMKIN_ACCELERATION = 0.7f;
	public const float PUMPKIN_TRAIL_LVL1 = 0.1f;
	public const float PUMPKIN_TRAIL_LVL2 = 0.3f;
	public const float PUMPKIN_TRAIL_LVL3 = 0.8f;

	/// <summary>
	/// Each of these two arrays holds three entries, indices 0 to 2, and any other index throws.
	/// </summary>
	public static float[] FROST_LENGTH_YETI = {2f, 3f, 4f};
	public static float[] ICE_WALL_HEALT_YETI = {200f, 300f, 400f};
	
	public const float PANDA_FORCE_PUSHBACK = 50f;
}
