/*
 * Holds the AudioSource for each puzzle sound so tasks and the scene can play one by field name,
 * such as boost_broom in BroomBoostTask or bomb_line in the cross crystal tasks. It has no logic
 * of its own. Each field is public and set in the Inspector, and an unassigned one throws when
 * Play is called on it.
 */
using UnityEngine;

public class PuzzleSoundManager : MonoBehaviour
{
    public AudioSource bat;

    public AudioSource block_break;
    public AudioSource block_crack;
    public AudioSource feather;
    public AudioSource glass_break;
    public AudioSource glass_crack;
    public AudioSource ivy;
    public AudioSource mana;
    public AudioSource spider_break;
    public AudioSource spider_increase;

    public AudioSource boost_broom;

    public AudioSource boost_circle;

    public AudioSource boost_in;

    public AudioSource boost_out;

    public AudioSource boost_powder;

    public AudioSource boost_wand;

    public AudioSource bomb_around;

    public AudioSource bomb_create;

    public AudioSource bomb_crossaround;

    public AudioSource bomb_friend;

    public AudioSource bomb_line;

    public AudioSource bomb_magical;

    public AudioSource bomb_rainbow;

    public AudioSource bomb_rainbow_charge;

    public AudioSource bomb_ultra;
    public AudioSource piece_collect;
    public AudioSource piece_delete;
    public AudioSource piece_move;
    public AudioSource score;

    public AudioSource clear;
}
