#!/usr/bin/env python3
"""Writes the XNBs that MGCB cannot build on these machines. Usage: xnb.py CONTENT_DIR OUT_DIR

- Effects/NAME.xnb from CONTENT_DIR/Effects/NAME.glsl: MonoGame's MGFX (version 10, OpenGL profile) holding one pixel
  shader, drawn with SpriteBatch's own vertex shader, as technique NAME. In the GLSL, `uniform sampler2D X;` is the
  texture parameter X on the next sampler slot, and `#define X ps_uniforms_vec4[i].x` is the float parameter X.
- Videos/NAME.xnb for each of VIDEOS: the frame size that the video stand-in in stubs/Video.cs reads.
"""
import pathlib
import re
import struct
import sys
import zlib

VIDEOS = {"CollectCloud": (640, 480), "Rain": (640, 480), "CollectRain": (640, 480), "Lightning": (640, 480)}


def string(text):
    """A .NET BinaryWriter string: its UTF-8 length as a 7-bit encoded int, then the bytes."""
    data, length, prefix = text.encode(), len(text.encode()), bytearray()
    while length >= 0x80:
        prefix.append(length & 0x7F | 0x80)
        length >>= 7
    return bytes(prefix) + bytes([length]) + data


def xnb(reader, body):
    """An uncompressed DesktopGL XNB with one type reader (version 0), no shared resources, and one object."""
    content = bytes([1]) + string(reader) + struct.pack("<i", 0) + bytes([0, 1]) + body
    return b"XNBd" + bytes([5, 0]) + struct.pack("<I", 10 + len(content)) + content


def mgfx(name, glsl):
    samplers = re.findall(r"^uniform sampler2D (\w+);", glsl, re.M)
    floats = re.findall(r"^#define (\w+) ps_uniforms_vec4\[(\d+)\]\.x", glsl, re.M)
    params = [(3, 7, sampler, 0) for sampler in samplers] + [(0, 3, flt, 1) for flt, _ in floats]  # class, type, name, rows=cols

    out = struct.pack("<i", 1 if floats else 0)  # constant buffers
    if floats:
        out += string("ps_uniforms_vec4") + struct.pack("<hi", 16 * (1 + max(int(i) for _, i in floats)), len(floats))
        out += b"".join(struct.pack("<iH", len(samplers) + n, 16 * int(i)) for n, (_, i) in enumerate(floats))
    code = glsl.encode("ascii")
    out += struct.pack("<i?i", 1, False, len(code)) + code + bytes([len(samplers)])  # one pixel shader
    for slot, sampler in enumerate(samplers):
        out += bytes([0, slot, slot, False]) + string(sampler) + bytes([slot])  # Sampler2D, no sampler state
    out += (bytes([1, 0]) if floats else bytes([0])) + bytes([0])  # its constant buffers, no vertex attributes
    out += struct.pack("<i", len(params))
    for cls, kind, param, size in params:
        out += bytes([cls, kind]) + string(param) + string("") + struct.pack("<iBBii", 0, size, size, 0, 0)
        out += struct.pack("<f", 0) * size
    out += struct.pack("<i", 1) + string(name) + struct.pack("<ii", 0, 1)  # one technique with one pass
    out += string("P0") + struct.pack("<iii", 0, -1, 0) + bytes([False, False, False])
    return b"MGFX" + bytes([10, 0]) + struct.pack("<i", zlib.crc32(code) - (1 << 31)) + out + b"MGFX"


def write(path, data):
    path.parent.mkdir(parents=True, exist_ok=True)
    if not path.exists() or path.read_bytes() != data:
        path.write_bytes(data)


def main(content_dir, out_dir):
    content_dir, out_dir = pathlib.Path(content_dir), pathlib.Path(out_dir)
    for source in sorted(content_dir.glob("Effects/*.glsl")):
        effect = mgfx(source.stem, source.read_text())
        write(out_dir / "Effects" / (source.stem + ".xnb"),
              xnb("Microsoft.Xna.Framework.Content.EffectReader", struct.pack("<i", len(effect)) + effect))
    for video, size in VIDEOS.items():
        write(out_dir / "Videos" / (video + ".xnb"), xnb("Lanlavel.VideoReader, Lanlavel.Stubs", struct.pack("<ii", *size)))


if __name__ == "__main__":
    main(*sys.argv[1:])
