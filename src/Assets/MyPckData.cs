/*
 * Holds one public integer and adds no behaviour of its own.
 */
using UnityEngine;

public class MyPckData : MonoBehaviour {

    public int m_PCK_num;

}
