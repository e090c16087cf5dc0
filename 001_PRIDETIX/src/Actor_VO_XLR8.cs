/*
 * Adds no members of its own to Actor_VO.
 */
using UnityEngine;

using PRIDETIX.Common.Utility;

public class Actor_VO_XLR8 : Actor_VO {
}
