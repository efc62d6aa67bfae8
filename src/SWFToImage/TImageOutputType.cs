/*
 * Output image formats for the converter, with implicit values 0 through 3; Work selects iotJPG.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
namespace SWFToImage
{
    [Guid("5717DAD5-7E9B-4529-8189-0B513D40FDCA")]
    [TypeIdentifier("f52b2898-3cd9-4530-8f1e-2762a2783c33", "SWFToImage.TImageOutputType")]
    public enum TImageOutputType
    {
        iotBMP,
        iotJPG,
        iotGIF,
        iotPNG,
    }
}
