/*
 * String constants naming camera modes; TrainSoundController compares them against
 * CameraController.currentCameraType.
 */
using UnityEngine;

public struct CameraType
{
   public const string FirstPerson = "1stPersonCamera";
   public const string ThirdPerson = "3rdPersonCamera";
   public const string Fixed = "FixedCamera";
}
