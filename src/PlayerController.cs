using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public int PlayerID { get; set; }
	public bool IsLocal { get; set; }
	public bool IsRemote { get; set; }
	public bool Alive { get; set; }
	public bool HadFirstJumped { get; set; }
	public Transform XForm { get; set; }
	public AudioSource AudioSource { get; set; }
	public AudioClip transformSound;
	public PlayerType CurrentPlayerType { get; set; }
	public PlayerType[] characters;
	public int PrestigeModeLevel { get; set; }
	public bool BullCharging { get; set; }
	public bool ShootButton { get; set; }
	public bool jumpStartButton;
	public Vector2 movementVector;
	public NetworkView NView { get; set; }
	public bool[] ActivePerk { get; set; }
	public void ActivateGO() { SKELETON(); }
	public void Deactivate() { SKELETON(); }
	public void DetonateEggsAndMines() { SKELETON(); }
	public void ClearParticles() { SKELETON(); }
	public void ShowAndSpawn() { SKELETON(); }
	public void ShowSantaSack(bool show) { SKELETON(); }
	public void ChangeWeaponRPC(int character) { SKELETON(); }
	public void StartKillPlayerRPC() { SKELETON(); }
	public void SetPlayerSpeedTrailEnabled(bool enabled) { SKELETON(); }
	public void SetPosition(Vector3 position) { SKELETON(); }
}
