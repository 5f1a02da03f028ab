#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

// Brightens the scene where LightTexture (the point lights, drawn into a render target) is bright.
uniform sampler2D ScreenTexture;
uniform sampler2D LightTexture;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(ScreenTexture, vTexCoord0.xy) * vFrontColor;
	vec4 light = texture2D(LightTexture, vTexCoord0.xy);
	gl_FragColor = vec4(color.rgb * (1.0 + light.rgb), color.a);
}
