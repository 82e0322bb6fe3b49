/*
 * Plain data classes describe a scene as layers, each with a type, a state, images, its initial
 * transform and animation deltas. The two static arrays list the layer types that need a mesh and
 * a texture; both hold the same ten types, so every type except CAM appears.
 */
using UnityEngine;

// Reçu dans le payload du SuccessResponse de create/update/on_end/get
// Transformé en MyScene grâce à un fichier généré par MyMapsConvert.py
public class MyScene {

	public enum MyLayerType {
		/// <summary>
		/// Only SC is pinned to 0, and later members follow in declaration order, so inserting one
		/// shifts every value after it.
		/// </summary>
		SC=0, TR, FX, GR, AN, CAM, PL, HUD, VAL, FE, FAN
	}

	public class MyLayer {
		public string plan;
		public MyLayerType type;
		public MyLayerState state;
		public MyImage[] images;
		public float sx, sy, rz, // scale et rotation
			dtx, dty, dsx, dsy, dr, // delta translate, scale, rotation (0: n'existe pas)
			ctx, cty, cr; // delta translate et rotation infini
		public string flg;
		public float x, y, z, // initial
			w, h, wo, ho; // box collider on TR and FX	
	}
	
	public class MyImage {
		public string name;
		public float ox, oy, sw, sh; // offset, scale
	}

	public enum MyLayerState {
		/// <summary>
		/// NA is 0, the default for an unset state field.
		/// </summary>
		NA=0, EFF, TRS, DIE, BUT, DRP, RES, VIT, KEY, PSH, RGH, LFT, FLY, ANI, POW, END, PCK, CTR, TEL, HAM, STP, LSP, RSP, HIT, JMP, BEG, CLO, CHI, HEL, PAR, SAR, SRF, SEM, SLJ, SPL, BYC, SKT, GUN, FIR, RUN, RUN_BYC, STP_BYC, RUN_SKT, JMP_SKT, RUN_GUN, JMP_GUN, FIR_GUN, STP_GUN, RUN_SRF, STP_HAM, RUN_HAM, FIR_HAM, POW_ONE, POF_ONE, PCK_V1, PCK_V2, PCK_V3, PCK_V4, PCK_V5, PCK_V6, PCK_V7, PCK_V8, PCK_V9, PCK_V10, PCK_V11, PCK_V12, PCK_V13, PCK_V14, PCK_V15, FRM_V1, FRM_V2, FRM_V3, FRM_V4, LIF_ONE, VIT_TEN, VIT_HUN, VIT_ONE, WIN, LOS, HLP, OPT, PLY, LVL, WIN_LVL_V2, WIN_LVL_V3, WIN_LVL_V4, WIN_BCK, WIN_V1, WIN_V0, WIN_STR_V1, WIN_STR_V2, WIN_STR_V3, LOS_AGN, LOS_EXT, LOS_BCK, HLP_V1, HLP_V2, HLP_V3, HLP_V4, HLP_BCK, OPT_DIF_V1, OPT_DIF_V2, OPT_DIF_V3, OPT_SND_V2, OPT_SND_V1, OPT_BCK, PLY_BAS_V1, PLY_TXT_V1, PLY_BAS_V2, PLY_TXT_V2, PLY_BAS_V3, PLY_TXT_V3, PLY_BAS_V4, PLY_TXT_V4, PLY_EXT, PLY_BCK, PLY_HLP, PLY_CO, PLY_GO, PLY_OPT, LVL_EXT, LVL_TXT_V1, LVL_TXT_V2, LVL_TXT_V3, LVL_TXT_V4, LVL_ON_V1, LVL_ON_V2, LVL_ON_V3, LVL_ON_V4, LVL_OFF_V1, LVL_OFF_V2, LVL_OFF_V3, LVL_OFF_V4
	}

	public static MyLayerType[] MyNeedMesh = new MyLayerType[] {
		MyLayerType.VAL, MyLayerType.FAN, MyLayerType.AN, MyLayerType.FX, 
		MyLayerType.PL, MyLayerType.SC, MyLayerType.FE, MyLayerType.HUD, MyLayerType.TR, MyLayerType.GR 
	};
	public static MyLayerType[] MyNeedTexture = new MyLayerType[] {
		MyLayerType.VAL, MyLayerType.FAN, MyLayerType.AN, MyLayerType.FX, 
		MyLayerType.PL, MyLayerType.SC, MyLayerType.FE, MyLayerType.HUD, MyLayerType.TR, MyLayerType.GR 
	};
	
	/// <summary>
	/// The scene's layers.
	/// </summary>
	public MyLayer[] layers;
}
