/*
 * Static helpers that translate managed mapping enums and macro settings into numeric codes and
 * into structures written through pointers for use alongside NativeMappings. Most converters are
 * plain lookups from one input value to one code, with 0 or a none mode as the fallback.
 * DPadInputToType also asks NativeMappings.ValidateDPad whether its result is acceptable.
 * ConvertMapping fills a macro struct and rejects one combination with the control struct. Callers
 * own the pointed-to memory, and the methods write through the pointers without null checks.
 */
using Contract.MappingsLib;
using System.Runtime.InteropServices;

namespace ValdeNia_MappingTypesM
{
	public unsafe class CMapTypeM
	{
		protected static uint WS_TURBO_DEFAULT_KPS = 20u;

		protected static uint WS_TURBOSCROLL_KPS = 100u;

		/// <summary>
		/// The chain of inequality checks acts as a lookup: value 0 maps to 1, the left button to
		/// 2, and so on up to button 6 at 7. Wheel up gives 10 and wheel down gives 9, and any
		/// other value returns 0.
		/// </summary>
		public static ushort MouseInputToMBtn(MouseInput mouseInp)
		{
			if (mouseInp != 0)
			{
				if (mouseInp != MouseInput.Mouse_Left_Button)
				{
					if (mouseInp != MouseInput.Mouse_Right_Button)
					{
						if (mouseInp != MouseInput.Mouse_Middle_Button)
						{
							if (mouseInp != MouseInput.Mouse_Button_4)
							{
								if (mouseInp != MouseInput.Mouse_Button_5)
								{
									if (mouseInp != MouseInput.Mouse_Button_6)
									{
										if (mouseInp != MouseInput.Mouse_Button_Wheel_Up)
										{
											if (mouseInp == MouseInput.Mouse_Button_Wheel_Down)
											{
												return 9;
											}
											return 0;
										}
										return 10;
									}
									return 7;
								}
								return 6;
							}
							return 5;
						}
						return 4;
					}
					return 3;
				}
				return 2;
			}
			return 1;
		}

		/// <summary>
		/// Flat switch from an input value to a ushort code; nothing is computed, so each pair must
		/// be edited by hand. For example, 0 maps to 80 and _1 maps to 81, and any value not listed
		/// returns 0.
		/// </summary>
		public static ushort DKMInputToType(DKMInput dkmInp)
		{
			switch (dkmInp)
			{
				case 0:
					return 80;
				case DKMInput._1:
					return 81;
				case DKMInput._2:
					return 82;
				case DKMInput._3:
					return 83;
				case DKMInput._4:
					return 84;
				case DKMInput._5:
					return 85;
				case DKMInput._6:
					return 86;
				case DKMInput._7:
					return 87;
				case DKMInput._8:
					return 88;
				case DKMInput._9:
					return 89;
				case DKMInput._10:
					return 32;
				case DKMInput._11:
					return 33;
				case DKMInput._12:
					return 34;
				case DKMInput._13:
					return 35;
				case DKMInput._14:
					return 36;
				case DKMInput._15:
					return 37;
				case DKMInput._16:
					return 37;
				case DKMInput._17:
					return 38;
				case DKMInput._18:
					return 39;
				case DKMInput._19:
					return 40;
				case DKMInput._20:
					return 41;
				case DKMInput._21:
					return 42;
				case DKMInput._22:
					return 43;
				case DKMInput._23:
					return 102;
				case DKMInput._24:
					return 103;
				case DKMInput._25:
					return 104;
				case DKMInput._26:
					return 105;
				case DKMInput._27:
					return 106;
				case DKMInput._28:
					return 107;
				case DKMInput._29:
					return 108;
				case DKMInput._30:
					return 109;
				case DKMInput._31:
					return 110;
				case DKMInput._32:
					return 120;
				case DKMInput._33:
					return 119;
				case DKMInput._34:
					return 92;
				case DKMInput._35:
					return 1;
				case DKMInput._36:
					return 2;
				case DKMInput._37:
					return 3;
				case DKMInput._38:
					return 4;
				case DKMInput._39:
					return 5;
				case DKMInput._40:
					return 6;
				case DKMInput._41:
					return 7;
				case DKMInput._42:
					return 8;
				case DKMInput._43:
					return 9;
				case DKMInput._44:
					return 10;
				case DKMInput._45:
					return 11;
				case DKMInput._46:
					return 84;
				case DKMInput._47:
					return 85;
				case DKMInput._48:
					return 83;
				case DKMInput._49:
					return 82;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Both outputs are written before validation, so they hold values even when the method
		/// returns false. Each axis direction shares a case with its No_Drag variant: the variant
		/// gets single mode and the plain input gets constant mode. A diagonal sits halfway between
		/// its neighbours, so North_East gives 45, between North at 0 and East at 90. Unknown input
		/// yields 0 with mode none, and that pair is still passed to ValidateDPad.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool DPadInputToType(DPADInput dpadInp, ushort* rDPId, eDPadMode* rDPMode)
		{
			switch (dpadInp)
			{
				case DPADInput.DPad_North:
				case DPADInput.DPad_North_No_Drag:
					*rDPId = 0;
					*rDPMode = (dpadInp != DPADInput.DPad_North_No_Drag) ? eDPadMode.E_DPAD_MODE_CONSTANT : eDPadMode.E_DPAD_MODE_SINGLE;
					break;
				case DPADInput.DPad_South:
				case DPADInput.DPad_South_No_Drag:
					*rDPId = 180;
					*rDPMode = (dpadInp != DPADInput.DPad_South_No_Drag) ? eDPadMode.E_DPAD_MODE_CONSTANT : eDPadMode.E_DPAD_MODE_SINGLE;
					break;
				case DPADInput.DPad_West:
				case DPADInput.DPad_West_No_Drag:
					*rDPId = 270;
					*rDPMode = (dpadInp != DPADInput.DPad_West_No_Drag) ? eDPadMode.E_DPAD_MODE_CONSTANT : eDPadMode.E_DPAD_MODE_SINGLE;
					break;
				case DPADInput.DPad_East:
				case DPADInput.DPad_East_No_Drag:
					*rDPId = 90;
					*rDPMode = (dpadInp != DPADInput.DPad_East_No_Drag) ? eDPadMode.E_DPAD_MODE_CONSTANT : eDPadMode.E_DPAD_MODE_SINGLE;
					break;
				case DPADInput.DPad_North_West:
					*rDPId = 315;
					*rDPMode = eDPadMode.E_DPAD_MODE_CONSTANT;
					break;
				case DPADInput.DPad_North_East:
					*rDPId = 45;
					*rDPMode = eDPadMode.E_DPAD_MODE_CONSTANT;
					break;
				case DPADInput.DPad_South_West:
					*rDPId = 225;
					*rDPMode = eDPadMode.E_DPAD_MODE_CONSTANT;
					break;
				case DPADInput.DPad_South_East:
					*rDPId = 135;
					*rDPMode = eDPadMode.E_DPAD_MODE_CONSTANT;
					break;
				default:
					*rDPId = 0;
					*rDPMode = eDPadMode.E_DPAD_MODE_NONE;
					break;
			}
			return NativeMappings.ValidateDPad(*rDPId, *rDPMode);
		}

		/// <summary>
		/// Left gives 2, Right gives 4 and any other key gives 0.
		/// </summary>
		public static ushort RIExtKey(ExtendedKey eExtKey)
		{
			if (eExtKey != ExtendedKey.Left)
			{
				if (eExtKey == ExtendedKey.Right)
				{
					return 4;
				}
				return 0;
			}
			return 2;
		}

		/// <summary>
		/// The mask is built one flag at a time, so modifiers combine. Alt with Shift gives 2 | 4 =
		/// 6, and Control with Key_3 gives 1 | 0x10 = 17. With no modifier set, the result is 0.
		/// </summary>
		public static ushort KeyMods(Modifier eKeyMods)
		{
			ushort num = 0;
			if ((eKeyMods & Modifier.Alt) != 0)
			{
				num = 2;
			}
			if ((eKeyMods & Modifier.Control) != 0)
			{
				num = (ushort)(num | 1u);
			}
			if ((eKeyMods & Modifier.Shift) != 0)
			{
				num = (ushort)(num | 4u);
			}
			if ((eKeyMods & Modifier.Key_4) != 0)
			{
				num = (ushort)(num | 0x20u);
			}
			if ((eKeyMods & Modifier.Key_3) != 0)
			{
				num = (ushort)(num | 0x10u);
			}
			if ((eKeyMods & Modifier.Key_5) != 0)
			{
				num = (ushort)(num | 0x40u);
			}
			return num;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool ConvertMapping(MacroGroup pWsMacro, sRSy3Mapping_Macro* rMacro, sValdeNia_MapCtrl* rMapCtrl)
		{
			// A null group returns false before either struct is touched.
			if (pWsMacro == null)
			{
				return false;
			}
			// Both fields are reset first, so cases that set no count leave it at 0.
			rMacro->eMacroPlayback = eMacroPlayback.Undefined;
			rMacro->iRepeatCount = 0;
			// Option 1 copies the group's repeat count and options 2 to 4 keep the count at 0. Any
			// other value, including 0, becomes single execution with a count of 1.
			switch ((int)pWsMacro.MacroPlaybackOption)
			{
				case 1:
					rMacro->eMacroPlayback = eMacroPlayback.Indefinitely;
					rMacro->iRepeatCount = pWsMacro.RepeatCount;
					break;
				case 2:
					rMacro->eMacroPlayback = eMacroPlayback.Hold_To_Repeat;
					break;
				case 3:
					rMacro->eMacroPlayback = eMacroPlayback.Toggle_On_Off;
					break;
				case 4:
					rMacro->eMacroPlayback = eMacroPlayback.Single_Execution_On_Down;
					break;
				default:
					rMacro->eMacroPlayback = eMacroPlayback.Single_Execution;
					rMacro->iRepeatCount = 1;
					break;
			}
			// A layer trigger that moves a layer up or down is rejected when its playback is hold,
			// toggle or single-on-down. The macro struct has already been filled when this returns
			// false.
			if (rMapCtrl->eTriggerCmd == eTriggerMode.VALDENIA_TRGR_MODE_LAYER
				&& (rMacro->eMacroPlayback == eMacroPlayback.Hold_To_Repeat
					|| rMacro->eMacroPlayback == eMacroPlayback.Toggle_On_Off
					|| rMacro->eMacroPlayback == eMacroPlayback.Single_Execution_On_Down)
				&& (rMapCtrl->eMoveAction == eMoveAction.e_Layer_Up || rMapCtrl->eMoveAction == eMoveAction.e_Layer_Down))
			{
				return false;
			}
			return true;
		}
	}
}
