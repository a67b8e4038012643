using UnityEngine;
using System;
using static OuyaSDK;

#if NOOSIG
  using NoosilApi;
#endif

partial class GameManager
{
  public void Platform_Update_Player_Attack_Particle_Target(int particleIndex)
  {
    if (players[particlePool[particleIndex].playerToAttackId].items[particlePool[particleIndex].itemToAttack].value != 0xFF)
    {
      if (particlePool[particleIndex].gameObject.activeSelf)
      {
        switch (particlePool[particleIndex].id)
        {
          case PARTICLE_ATTACK_RED_FIREBALL:
          case PARTICLE_ATTACK_BLUE_FIREBALL:
          case PARTICLE_ATTACK_GREEN_FIREBALL:
          case PARTICLE_ATTACK_PURPLE_FIREBALL:
          case PARTICLE_ATTACK_FROST_METEOR:
            particlePool[particleIndex].gameObject.GetComponent<EffectSettings>().Target.transform.position = new Vector3((players[particlePool[particleIndex].playerToAttackId].items[particlePool[particleIndex].itemToAttack].posX + itemSpacingHalf), (-players[particlePool[particleIndex].playerToAttackId].items[particlePool[particleIndex].itemToAttack].posY - itemSpacingHalf), ATTACK_PARTICLE_Z);
            break;
          case PARTICLE_FROZEN:
            particlePool[particleIndex].gameObject.transform.position = new Vector3((players[particlePool[particleIndex].playerToAttackId].items[particlePool[particleIndex].itemToAttack].posX + players[particlePool[particleIndex].playerToAttackId].moveOffsetX), (-players[particlePool[particleIndex].playerToAttackId].items[particlePool[particleIndex].itemToAttack].posY - players[particlePool[particleIndex].playerToAttackId].moveOffsetY), ATTACK_PARTICLE_Z);
            break;
        }
      }
      else
      {
        particlePool[particleIndex].playerToAttackId = MAX_PLAYERS;
      }
    }
  }

  public void Platform_Play_Player_Attack_Particle(byte attackingPlayer, byte attackedPlayer, byte attackID, int attackedBoardSpaceX, int attackedBoardSpaceY, byte id)
  {
    byte attackedItemIndex;
    float attackX = players[attackingPlayer].boardSpaces[players[attackingPlayer].attackSquareX, players[attackingPlayer].attackSquareY].posX + itemSpacingHalf;
    float attackY = -players[attackingPlayer].boardSpaces[players[attackingPlayer].attackSquareX, players[attackingPlayer].attackSquareY].posY - itemSpacingHalf;
    float itemX;
    float itemY;
    float itemZ = ATTACK_PARTICLE_Z;
    ushort i;
    float normalDistance = 0;
    float normDistX;
    float normDistY;

    if (currentParticleTarget >= TARGET_MAX_SIZE)
    {
      currentParticleTarget = 0;
    }

    attackedItemIndex = players[attackedPlayer].boardSpaces[attackedBoardSpaceX, attackedBoardSpaceY].curItem;
    itemX = players[attackedPlayer].items[attackedItemIndex].posX + itemSpacingHalf;
    itemY = -players[attackedPlayer].items[attackedItemIndex].posY - itemSpacingHalf;

    for (i = 0; i < currentParticle; i++)
    {
      if (particlePool[i].id == id)
      {
        if (!particlePool[i].gameObject.activeSelf)
        {
          particleTargets[currentParticleTarget].transform.position = new Vector3(itemX, itemY, itemZ);
          particleTargets[currentParticleTarget].layer = ATTACK_LAYER;
          particleTargets[currentParticleTarget].SetActive(true);
          particlePool[i].gameObject.GetComponent<EffectSettings>().LayerMask.value = 1 << particleTargets[currentParticleTarget].layer;
          particlePool[i].gameObject.GetComponent<EffectSettings>().Target = particleTargets[currentParticleTarget++];
          particlePool[i].gameObject.transform.position = new Vector3(attackX, attackY, itemZ);

          normDistX = itemX - attackX;
          normDistY = itemY - attackY;
          normalDistance = (float)UnityEngine.Mathf.Sqrt(normDistX * normDistX + normDistY * normDistY);

          particlePool[i].gameObject.GetComponent<EffectSettings>().MoveDistance = normalDistance;
          switch (id)
          {
            case PARTICLE_ATTACK_RED_FIREBALL:
              particlePool[i].gameObject.GetComponent<EffectSettings>().MoveSpeed = normalDistance / 0.45f;
              Play_Sound_By_Index(SOUND_ITEM_FIRE_ATTACK, PARTICLE_SOUND_ATTACK_RED_FIREBALL);
              break;
            case PARTICLE_ATTACK_BLUE_FIREBALL:
              particlePool[i].gameObject.GetComponent<EffectSettings>().MoveSpeed = normalDistance / 0.45f;
              Play_Sound_By_Index(SOUND_ITEM_FIRE_ATTACK, PARTICLE_SOUND_ATTACK_BLUE_FIREBALL);
              break;
            case PARTICLE_ATTACK_GREEN_FIREBALL:
              particlePool[i].gameObject.GetComponent<EffectSettings>().MoveSpeed = normalDistance / 0.45f;
              Play_Sound_By_Index(SOUND_ITEM_FIRE_ATTACK, PARTICLE_SOUND_ATTACK_GREEN_FIREBALL);
              break;
            case PARTICLE_ATTACK_PURPLE_FIREBALL:
              particlePool[i].gameObject.GetComponent<EffectSettings>().MoveSpeed = normalDistance / 0.45f;
              Play_Sound_By_Index(SOUND_ITEM_FIRE_ATTACK, PARTICLE_SOUND_ATTACK_PURPLE_FIREBALL);
              break;
            case PARTICLE_ATTACK_FROST_METEOR:
              particlePool[i].gameObject.GetComponent<EffectSettings>().MoveSpeed = normalDistance / 0.45f;
              Play_Sound_By_Index(SOUND_ITEM_FIRE_ATTACK, PARTICLE_SOUND_ATTACK_FROST_METEOR);
              break;
            default:
              particlePool[i].gameObject.GetComponent<EffectSettings>().MoveSpeed = normalDistance / 0.45f;
              Play_Sound_By_Index(SOUND_ITEM_FIRE_ATTACK, 3);
              break;
          }
          particlePool[i].gameObject.SetActive(true);
          ParticleSystem[] ps = particlePool[i].gameObject.GetComponentsInChildren<ParticleSystem>();

          foreach (ParticleSystem p in ps)
          {
            p.Play();
          }
          particlePool[i].itemToAttack = attackedItemIndex;
          particlePool[i].playerToAttackId = attackedPlayer;
          particlePool[i].attackTimer = normalDistance / (MAX_DISTANCE_BETWEEN_EDGES * scaleForLine * boardScale);
          particlePool[i].attackID = attackID;
          particlePool[i].x = attackedBoardSpaceX;
          particlePool[i].y = attackedBoardSpaceY;
          return;
        }
      }
    }
  }

  public void Platform_Initialize_Frozen_Particles(byte particleId, byte attackedPlayer, int attackedBoardSpaceX, int attackedBoardSpaceY, byte turnsLeft, int start, int end, int row = -1, int column = -1)
  {
    int i;
    int att = start;
    byte attackedItemIndex = players[attackedPlayer].boardSpaces[attackedBoardSpaceX, attackedBoardSpaceY].curItem;

    for (i = frozenParticleStartIndex; i < currentParticle; i++)
    {
      if (particlePool[i].id == particleId)
      {
        if (!particlePool[i].gameObject.activeSelf)
        {
          particlePool[i].timeToAttack = ATTACK_MAX_TIME_FROZEN;
          particlePool[i].attackTimer = ATTACK_MAX_TIME_FROZEN;
          particlePool[i].gameObject.transform.localScale = new Vector3(ATTACK_FREEZE_SCALE_X * boardScale, ATTACK_FREEZE_SCALE_Y * boardScale, ATTACK_FREEZE_SCALE_Z * boardScale);
          if (row != -1
            && column == -1)
          {
            particlePool[i].gameObject.transform.position = new Vector3(players[attackedPlayer].boardSpaces[att, row].posX, -players[attackedPlayer].boardSpaces[att, row].posY, ATTACK_PARTICLE_Z);
          }
          else if (column != -1
            && row == -1)
          {
            particlePool[i].gameObject.transform.position = new Vector3(players[attackedPlayer].boardSpaces[column, att].posX, -players[attackedPlayer].boardSpaces[column, att].posY, ATTACK_PARTICLE_Z);
          }
          else
          {
            particlePool[i].gameObject.transform.position = new Vector3(players[attackedPlayer].boardSpaces[attackedBoardSpaceX, attackedBoardSpaceY].posX, -players[attackedPlayer].boardSpaces[attackedBoardSpaceX, attackedBoardSpaceY].posY, ATTACK_PARTICLE_Z);
          }
          particlePool[i].gameObject.SetActive(true);
          particlePool[i].itemToAttack = attackedItemIndex;
          particlePool[i].playerToAttackId = attackedPlayer;

          if (++att > end)
          {
            break;
          }
        }
      }
    }
  }
}
