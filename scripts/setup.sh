#!/usr/bin/env bash
# Installs what the build, the content pipeline and the game under Xvfb need on a new Debian machine.
set -euo pipefail
packages="xvfb xauth libgl1-mesa-dri libsdl2-2.0-0 libopenal1 libopenal-dev ffmpeg fontconfig fonts-dejavu-core libfreeimage-dev libfreetype-dev x11-apps xdotool"
if ! dpkg -s $packages >/dev/null 2>&1; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q $packages
fi
# The content builder looks for ffmpeg under these names.
ln -sf /usr/bin/ffmpeg /usr/local/bin/mgcb-ffmpeg
ln -sf /usr/bin/ffprobe /usr/local/bin/mgcb-ffprobe
