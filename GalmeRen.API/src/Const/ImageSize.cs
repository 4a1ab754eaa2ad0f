/*
 * Image sizes; GetQueryValue maps each to a lowercase query value, None to empty.
 */
using GalmeRen.API.Models;

namespace GalmeRen.API.Const;

public enum ImageSize
{
	None,

	Small,

	Medium,

	Large,

	Thumb,

	Preview,
}
