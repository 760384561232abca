fx_version 'cerulean'
game 'gta5'

client_script 'warMod.net.dll'

ui_page 'ui/index.html'

files {
    'ui/index.html'
}
