#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

// Turns the scene grey.
uniform sampler2D ScreenTexture;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(ScreenTexture, vTexCoord0.xy) * vFrontColor;
	float grey = dot(color.rgb, vec3(0.299, 0.587, 0.114));
	gl_FragColor = vec4(grey, grey, grey, color.a);
}
