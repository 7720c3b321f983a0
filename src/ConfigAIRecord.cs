/*
 * Serializable record of AI tuning values: an id, a diffcult value, float range fields, integer
 * *_rate fields and an action_delay. It holds data only and has no logic, so what the values mean
 * depends on the code that reads them.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Lean.Database;

[System.Serializable]
public class ConfigAIRecord {
	public int id;
	public int diffcult;
	public float melee_range;
	public float defend_move_range;
	public float strong_atk_range;
	public int defend_rate;
	public int counter_atk_rate;
	public int counter_strong_atk_rate;
	public int counter_counter_rate;
	public int counter_block_rate;
	public int block_counter_rate;
	public int melee_rate;
	public int atk_combo_rate;
	public int atk_strong_rate;
	public int counter_tate;
	public int stop_atk_rate;
	public int dash_counter_rate;
	public int dash_atk_combo_rate;
	public int dash_atk_strong_rate;
	public int dash_atk_counter_rate;
	public int normal_skill_rate;
	public int super_skill_rate;
	public int charge_rate;
	public int transorm_rate;
	public float action_delay;
}
