using UnityEngine;

public class MyUtils {

    /// <summary>
    /// Steps toward target by speed·deltaTime and snaps once a step would cross it. Example: 0
    /// toward 0.1 at speed 1 with dt 0.2 returns 0.1.
    /// </summary>
    public static float IncrementTowards (float p_current, float p_target, float p_speed) {
		if (p_current == p_target) {
			return p_target;
		}
		// ici necessaire car sinon exagere a cause de pas de temps variable
		float dir = Mathf.Sign (p_target - p_current); // -1, 0, 1
		p_current += p_speed * Time.deltaTime * dir;
		return (dir == Mathf.Sign(p_target - p_current)) ? p_current : p_target;
    }
}
