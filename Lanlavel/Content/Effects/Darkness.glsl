#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

// Darkens the drawn scene by DarknessAmount: 0 leaves it as it is, 1 makes it black.
uniform vec4 ps_uniforms_vec4[1];
#define DarknessAmount ps_uniforms_vec4[0].x
uniform sampler2D ScreenTexture;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(ScreenTexture, vTexCoord0.xy) * vFrontColor;
	gl_FragColor = vec4(color.rgb * (1.0 - DarknessAmount), color.a);
}
