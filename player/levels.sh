#!/usr/bin/env bash
# Makes the shipped levels (Resources/levels/001..050, Casual and Expert) with the game's own
# editor: runs the player's designer build on the commands below, then copies the saved files.
# Usage, from the repository: bash player/levels.sh
set -euo pipefail
cd "$(dirname "$0")/.."
data=$(mktemp -d)

repeat() { for ((i = 0; i < $2; i++)); do echo "click $1"; done; }
paint() { local tool=$1; shift; echo "click Tools/$tool"; for cell in "$@"; do echo "tap ${cell/,/ }"; done; }

commands() {
    printf '%s\n' "wait 4" "click SplashScreen/MainMenu" "wait 4" "type formCreatePlayer/edName Designer" \
        "click formCreatePlayer/btOk" "click formGameMode/Ok" "click formDifficulty/Ok" "wait 1" \
        "click MainMenu/btLevelEditor" "wait 5"
    # Casual: 40 moves, 150 seconds, no level item to appear; the goal of the first token kind
    # grows by one every second level.
    repeat BoardEditor/LessMoviments 60
    repeat BoardEditor/MoreTime 30
    repeat BoardEditor/LessLevelItems 4
    repeat EditorBoardGoals/Token1/Plus 10
    for n in $(seq 1 50); do
        if ((n > 1)); then
            printf '%s\n' "click BoardEditor/btNew" "wait 0.5" "click BoardEditor/NextBackground"
            if ((n % 2 == 0)); then echo "click EditorBoardGoals/Token1/Plus"; fi
        fi
        if ((n % 4 == 0)); then paint CreateTab; printf 'tap %s right\n' "1 1" "13 1" "1 10" "13 10"; fi
        case $n in
            1) paint Gold 5,5 6,5 7,5 6,6; paint Box 2,8 5,8 9,8 12,8; repeat EditorBoardGoals/Box/Plus 4 ;;
            5) paint EarthGoldNugget 3,6 7,6 11,6 ;;
            9) paint Chain 3,5 5,5 7,5 9,5 11,5; repeat EditorBoardGoals/Chain/Plus 5 ;;
            11) echo "click EditorLevelItems/Content/btLevelItem[1]"; echo "tap 7 2" ;;
            14) paint Key 4,2; paint Lock 12,7; echo "click Tools/CreateTab"
                for cell in 11,8 12,8 13,8 11,9 12,9 13,9 11,10 12,10 13,10; do echo "tap ${cell/,/ }"; echo "key Alpha1"; done ;;
            18) paint PortalIN 4,10; paint PortalOUT 10,1 ;;
            20) paint Rock 3,7 5,7 7,7 9,7 11,7; repeat EditorBoardGoals/Rock/Plus 5 ;;
            31) paint Ice 3,5 5,5 7,5 9,5 11,5 4,7 6,7 8,7 10,7; repeat EditorBoardGoals/Ice/Plus 9 ;;
            40) paint Grass 3,9 4,9 5,9 6,9 7,9 3,10 4,10 5,10 6,10 7,10; repeat EditorBoardGoals/Grass/Plus 10 ;;
        esac
        printf '%s\n' "wait 0.2" "click BoardEditor/SaveAs" "click formSave/Buttons/$n" "wait 1"
    done
    # Expert: each Casual level with 8 moves and 20 seconds less and 8 more tokens to collect.
    for n in $(seq 1 50); do
        printf '%s\n' "click BoardEditor/Load" "click formLoad/Buttons/$n" "wait 1"
        repeat BoardEditor/LessMoviments 8
        repeat BoardEditor/LessTime 20
        repeat EditorBoardGoals/Token1/Plus 8
        printf '%s\n' "wait 0.2" "click BoardEditor/SaveAs" "click formSave/ButtonsExpert/$n" "wait 1"
    done
    echo quit
}

commands | dotnet run --project player -- --editor --data "$data" | grep -v '^\[sound\]' | grep -i -B2 -A2 'not found\|blocked\|exception' || true
mkdir -p Resources/levels
cp "$data"/levels/*.bytes Resources/levels/
ls Resources/levels | wc -l
rm -rf "$data"
